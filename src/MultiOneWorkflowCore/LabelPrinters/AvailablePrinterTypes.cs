using System;
using System.Linq;

namespace MultiOneWorkflowCore.LabelPrinters
{
    /// <summary>The printer types that can be listed.</summary>
    public static class AvailablePrinterTypes
    {
        private static readonly string[] _types = { "all" };

        public static bool Contains(string type)
        {
            return _types.Contains(type, StringComparer.OrdinalIgnoreCase);
        }
    }
}
