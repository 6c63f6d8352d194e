namespace MultiOneWorkflowCore
{
    /// <summary>How often a new data logging file is started.</summary>
    public enum DataLoggingFileGenerationFrequency
    {
        /// <summary>
        /// Passed unchanged from the command line into the workflow storage.
        /// </summary>
        Device,
        Day,
        Week,
        Month
    }
}
