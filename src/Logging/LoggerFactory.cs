using System;
using System.Collections.Generic;

namespace Logging
{
    public static class LoggerFactory
    {
        /// <summary>Creates a logger that writes to each of the targets: a type and, for a file, its path.</summary>
        /// <param name="name">The name of the logger.</param>
        /// <param name="targets">The targets to write to.</param>
        /// <param name="verbose">Whether <see cref="ILogging.SetVerbosity"/> filters this logger.</param>
        /// <param name="messageOnly">Whether the message is written without its level.</param>
        public static ILogging CreateLogger(string name, List<Tuple<LogType, string>> targets, bool verbose, bool messageOnly = false)
        {
            return new Logger(name, targets, verbose, messageOnly);
        }
    }
}
