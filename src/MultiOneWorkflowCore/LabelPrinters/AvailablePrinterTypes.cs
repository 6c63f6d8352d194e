/*
 * Checks whether a requested printer type can be listed, comparing it ordinally and ignoring case
 * against a one-entry table that holds ArgumentsInterpreter.PARAMETER_ALL.
 */
using System;
using System.Linq;
using MultiOneWorkflow;

namespace MultiOneWorkflowCore.LabelPrinters
{
    /// <summary>The printer types that can be listed.</summary>
    public static class AvailablePrinterTypes
    {
        private static readonly string[] _types = { ArgumentsInterpreter.PARAMETER_ALL };

        public static bool Contains(string type)
        {
            return _types.Contains(type, StringComparer.OrdinalIgnoreCase);
        }
    }
}
