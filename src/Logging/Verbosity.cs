namespace Logging
{
    /// <summary>The levels of a log message, from the lowest to the highest.</summary>
    public enum Verbosity
    {
        Info,
        Warning,
        Error,
        Fatal
    }
}
