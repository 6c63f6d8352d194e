/*
 * Returns a new WorkflowStorage with its defaults on each call.
 */
namespace MultiOneWorkflowCore.Factories
{
    public class CliStorageFactory
    {
        public WorkflowStorage GetWorkflowStorage()
        {
            return new WorkflowStorage();
        }
    }
}
