/*
 * Builds the product name with the assembly's informational version, or with its assembly version
 * when that attribute is absent.
 */
using System.Reflection;

namespace MultiOneWorkflowCore
{
    public static class WorkflowUtility
    {
        public static string GetVersion()
        {
            var assembly = typeof(WorkflowUtility).Assembly;
            return $"MultiOne Workflow {assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? assembly.GetName().Version.ToString()}";
        }
    }
}
