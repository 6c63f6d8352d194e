namespace MultiOneWorkflowCore
{
    /// <summary>The settings of a workflow configuration file, and whether they are valid.</summary>
    public class WorkflowConfiguration
    {
        public bool IgnoreWarnings { get; set; }

        public bool WriteAndVerify { get; set; } = true;

        public bool MultipleDeviceConfiguring { get; set; }

        public bool CommissionAll { get; set; }

        public bool CheckDeviceModel { get; set; } = true;

        public bool DaliFactoryNew { get; set; }

        public bool IsValid { get; set; } = true;

        public string ErrorMessage { get; set; }
    }
}
