using PrivilegesWrapper;

namespace MultiOneWorkflowCore
{
    public static class WorkflowLicenseFactory
    {
        /// <summary>Creates the licence of MultiOne Workflow in the licence library, before it is asked anything.</summary>
        public static void CreateLicense()
        {
            PrivilegesInterfaceWrapper.CreateWorkflowLicense();
        }
    }
}
