using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Utility
{
    public static class AssemblyInfo
    {
        private const string APPLICATION_NAME = "MultiOne Workflow";
        private const string TRIAL_END_METADATA = "TrialEnd";

        private static Assembly Application => typeof(AssemblyInfo).Assembly;

        /// <summary>Gets the user's application-data folder of this application, with a hash of where it runs from
        /// so that two installations keep apart; the folder is created when missing.</summary>
        public static string GetApplicationDataPathWithApplicationSpecificHash()
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(Application.Location));
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
                APPLICATION_NAME + " " + Convert.ToHexString(hash, 0, 8));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Whether the build has a time bomb: the end of a trial period.</summary>
        public static bool GetTimeBomb()
        {
            return TrialEnd() != null;
        }

        public static bool WithinTrialPeriod()
        {
            return DateTime.Today <= EndOfTrialPeriod();
        }

        /// <summary>The last day of the trial period that the build set.</summary>
        public static DateTime EndOfTrialPeriod()
        {
            return DateTime.Parse(TrialEnd(), CultureInfo.InvariantCulture);
        }

        private static string TrialEnd()
        {
            return Application.GetCustomAttributes<AssemblyMetadataAttribute>()
                .FirstOrDefault(attribute => attribute.Key == TRIAL_END_METADATA)?.Value;
        }
    }
}
