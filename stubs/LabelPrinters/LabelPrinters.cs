// Stand-in for the label printers and the MultiOne printer module: the printers and labels available are the ones that
// the environment variables MULTIONE_PRINTERS and MULTIONE_LABELS name (for example "Zebra1;Zebra2"); unset means none,
// and no printer module. Nothing is printed.
using System;
using System.Collections.Generic;

namespace MultiOneWorkflowCore.LabelPrinters
{
    public static class LabelPrinters
    {
        internal const string PRINTERS_VARIABLE = "MULTIONE_PRINTERS";
        internal const string LABELS_VARIABLE = "MULTIONE_LABELS";

        /// <summary>Whether the printer module is installed: here, whether the environment names its printers.</summary>
        public static bool ValidateMultiOnePrinterExecutableExistence()
        {
            return Environment.GetEnvironmentVariable(PRINTERS_VARIABLE) != null;
        }

        public static IList<string> GetAvailablePrinters()
        {
            return Names(PRINTERS_VARIABLE);
        }

        public static IList<string> GetAvailableLabels()
        {
            return Names(LABELS_VARIABLE);
        }

        private static string[] Names(string variable)
        {
            return (Environment.GetEnvironmentVariable(variable) ?? String.Empty)
                .Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }
    }
}
