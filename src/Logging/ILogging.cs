namespace Logging
{
    public interface ILogging
    {
        void Info(string message);

        void Warning(string message);

        void Error(string message);

        void Fatal(string message);

        /// <summary>Sets the lowest level that a verbose logger writes.</summary>
        void SetVerbosity(Verbosity verbosity);
    }
}
