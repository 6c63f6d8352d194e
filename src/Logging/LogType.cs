namespace Logging
{
    public enum LogType
    {
        /// <summary>The log file at the path given, rolled over past a size.</summary>
        RollingFile,
        /// <summary>The console.</summary>
        Debug
    }
}
