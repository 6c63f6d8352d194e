using System;

namespace Activities
{
    /// <summary>A message that an activity reports, with its level and where it is logged.</summary>
    public class LoggableEventArgs : EventArgs
    {
        public enum Type
        {
            /// <summary>The verbose log.</summary>
            Verbose,
            /// <summary>The log that is written whatever the verbosity.</summary>
            Always,
            /// <summary>The log file only.</summary>
            FileOnly
        }

        public enum Levels
        {
            Info,
            Error
        }

        public LoggableEventArgs(string message, Levels level, Type logType)
        {
            Message = message;
            Level = level;
            LogType = logType;
        }

        public Type LogType { get; }

        public Levels Level { get; }

        public string Message { get; }
    }
}
