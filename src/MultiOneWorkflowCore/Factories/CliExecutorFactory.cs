using ActivitiesExecutor;

namespace MultiOneWorkflowCore.Factories
{
    public class CliExecutorFactory
    {
        /// <param name="storage">The filled storage to run.</param>
        /// <param name="runOnCallingThread">Whether Start runs the workflow before it returns, instead of on a worker thread.</param>
        public WorkflowExecutor GetExecutor(WorkflowStorage storage, bool runOnCallingThread)
        {
            return new WorkflowExecutor(storage, runOnCallingThread);
        }
    }
}
