using System;
using MultiOneWorkflowCore;

namespace Activities
{
    /// <summary>Raised when the executor has run all its activities.</summary>
    public class ExecutorDoneEventArgs : EventArgs
    {
        public ExecutorDoneEventArgs(ExitCode exitCode)
        {
            ExitCode = exitCode;
        }

        public ExitCode ExitCode { get; }
    }
}
