/*
 * The values the program exits with: Success is 0 and each later member is one more, so
 * WrongCLIArguments is 1 and PrinterModuleProblem is 15.
 */
namespace MultiOneWorkflowCore
{
    /// <summary>The exit codes of the program.</summary>
    public enum ExitCode
    {
        Success = 0,
        WrongCLIArguments,
        NotActivated,
        WrongProtocol,
        MultipleInterfacesConnectedForProtocol,
        InterfaceNotConnected,
        FailedToLoadFeatureFile,
        FailedToLoadWorkflowConfigurationFile,
        WorkflowConfigurationFileInvalid,
        FailedToLoadSupportedDevicesFile,
        SupportedDevicesFileStructureOrCommTypeInvalid,
        FailedToConfigureWorkflowDueToWrongSchedulerData,
        FailedToLoadLabelData,
        FailedToConfigureDataLogging,
        PrinterProblem,
        PrinterModuleProblem
    }
}
