using System;

namespace MultiOneWorkflowCore
{
    /// <summary>Thrown when an input file or setting cannot be put into the workflow storage.</summary>
    public class WorkflowConfiguratorException : Exception
    {
        public WorkflowConfiguratorException(string message) : base(message)
        {
        }
    }
}
