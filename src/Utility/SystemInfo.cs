using System;
using System.Runtime.InteropServices;

namespace Utility
{
    public static class SystemInfo
    {
        /// <summary>The operating system, the runtime, the machine and its processors, on one line.</summary>
        public static string FullSystemInfo =>
            $"OS: {RuntimeInformation.OSDescription} ({RuntimeInformation.OSArchitecture}). " +
            $"Runtime: {RuntimeInformation.FrameworkDescription} ({RuntimeInformation.ProcessArchitecture}). " +
            $"Machine: {Environment.MachineName}, {Environment.ProcessorCount} processors.";
    }
}
