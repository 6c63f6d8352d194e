/*
 * Checks that a workflow configuration enables DALI-only settings only when the protocol is DALI.
 * The strategy builds a validator that refuses those settings for every protocol except DALI. The
 * validator throws WorkflowConfiguratorException naming the setting it refused, and returns
 * quietly otherwise.
 */
using System;
using CommLayerInterface;
using MultiOneWorkflow;

namespace MultiOneWorkflowCore
{
    /// <summary>Chooses how a workflow configuration is checked for the protocol it runs with.</summary>
    public static class WorkflowFileValidatorStrategy
    {
        public static WorkflowFileValidator GetWorkflowFileValidator(CommType communicationType)
        {
            return new WorkflowFileValidator(communicationType != CommType.DALI);
        }
    }

    public class WorkflowFileValidator
    {
        private readonly bool _refuseDaliOnlySettings;

        internal WorkflowFileValidator(bool refuseDaliOnlySettings)
        {
            _refuseDaliOnlySettings = refuseDaliOnlySettings;
        }

        /// <summary>Throws when a setting that only DALI supports is enabled for another protocol.</summary>
        public void ValidateWorkflowFileForProtocol(WorkflowConfiguration configuration)
        {
            // CommissionAll is checked first, so when both settings are on only CommissionAll is
            // named in the exception.
            if (_refuseDaliOnlySettings && configuration.CommissionAll)
            {
                throw new WorkflowConfiguratorException(String.Format(Strings.ExceptionTextDefaultValueNotPermitted, nameof(configuration.CommissionAll)));
            }
            if (_refuseDaliOnlySettings && configuration.DaliFactoryNew)
            {
                throw new WorkflowConfiguratorException(String.Format(Strings.ExceptionTextDefaultValueNotPermitted, nameof(configuration.DaliFactoryNew)));
            }
        }
    }
}
