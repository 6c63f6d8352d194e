/*
 * Collects every input of one workflow run in settable properties, to be filled before the
 * executor starts. The configuration starts as a new WorkflowConfiguration, where WriteAndVerify,
 * CheckDeviceModel and IsValid are true. Schedule and SupportedDevices start as empty lists, not
 * null, so callers can add to them without checks.
 */
using System.Collections.Generic;
using CommLayerInterface;

namespace MultiOneWorkflowCore
{
    /// <summary>All that a workflow run needs, filled before the executor starts; the executor sets the exit code.</summary>
    public class WorkflowStorage
    {
        public WorkflowConfiguration WorkflowConfiguration { get; set; } = new WorkflowConfiguration();
        public string WorkflowConfigurationFileLocation { get; set; }

        public CommType CommunicationType { get; set; }
        public string SelectedInterface { get; set; }
        public string SelectedPort { get; set; }
        /// <summary>
        /// Nullable: null when no address has been set.
        /// </summary>
        public byte? CommunicationAddress { get; set; }

        public bool IdentifyOnly { get; set; }
        /// <summary>The feature file.</summary>
        public string FileLocation { get; set; }
        /// <summary>The feature files of the schedule, in order.</summary>
        public IList<string> Schedule { get; set; } = new List<string>();
        public bool ScheduleOut { get; set; }

        public IList<string> SupportedDevices { get; set; } = new List<string>();

        public bool GenerateLabelData { get; set; }
        public string LabelDataLocation { get; set; }
        public bool OverwriteLabelData { get; set; }
        public bool IncludeUniqueIdOfDeviceInLabelData { get; set; }

        public bool PrintLabels { get; set; }
        public string SelectedPrinter { get; set; }
        public string SelectedLabel { get; set; }

        public bool DataLogging { get; set; }
        public string DataLoggingFileLocation { get; set; }
        public DataLoggingFileGenerationFrequency DataLoggingFileGenerationFrequency { get; set; }
        public bool DataLoggingReadDeviceProperties { get; set; }
        public bool OverwriteDataLogging { get; set; }

        public string CityTouchClientSerializedViewmodelsLocation { get; set; }

        /// <summary>
        /// Holds Success, value 0, until it is set.
        /// </summary>
        public ExitCode LastExitCode { get; set; }
    }
}
