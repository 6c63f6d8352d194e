/*
 * Reads the workflow configuration, supported devices and schedule XML files, and checks the
 * label, printing and data logging settings, writing each into the WorkflowStorage passed in.
 * Every XML file goes through LoadRoot, which turns an unreadable, unparsable or wrongly rooted
 * file into a WorkflowConfiguratorException. Each method checks its input before it assigns
 * anything, so a thrown exception leaves the storage as it was for that call. The supported
 * devices file is compared with storage.CommunicationType, so that must be set before it is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CommLayerInterface;
using MultiOneWorkflow;
using MultiOneWorkflowCore.LabelPrinters;

namespace MultiOneWorkflowCore
{
    /// <summary>Puts the input files and settings of the command line into the workflow storage.</summary>
    public static class WorkflowConfigurator
    {
        /// <summary>Reads a workflow configuration file: one true/false element per setting, an absent one keeps its default.
        /// An unknown setting or value leaves the configuration not valid, with its error message.</summary>
        public static void ConfigureStorageByWorkflowConfigurationFile(WorkflowStorage storage, string workflowFile)
        {
            // The root element must be named WorkflowConfiguration.
            var root = LoadRoot(workflowFile, nameof(WorkflowConfiguration), Strings.CouldNotParseWorkflowFile);
            // Starts from the defaults: WriteAndVerify and CheckDeviceModel are true and the rest
            // are false.
            var configuration = new WorkflowConfiguration();
            // Maps element names to setters. The default comparer is ordinal, so the names are
            // case-sensitive. A new WorkflowConfiguration property needs an entry here, or its
            // element is rejected as unknown.
            var settings = new Dictionary<string, Action<bool>>
            {
                { nameof(WorkflowConfiguration.IgnoreWarnings), value => configuration.IgnoreWarnings = value },
                { nameof(WorkflowConfiguration.WriteAndVerify), value => configuration.WriteAndVerify = value },
                { nameof(WorkflowConfiguration.MultipleDeviceConfiguring), value => configuration.MultipleDeviceConfiguring = value },
                { nameof(WorkflowConfiguration.CommissionAll), value => configuration.CommissionAll = value },
                { nameof(WorkflowConfiguration.CheckDeviceModel), value => configuration.CheckDeviceModel = value },
                { nameof(WorkflowConfiguration.DaliFactoryNew), value => configuration.DaliFactoryNew = value }
            };
            // Only direct child elements are read and attributes are ignored. If a setting appears
            // twice, the later value wins.
            foreach (var element in root.Elements())
            {
                // Names are matched by local name, so an XML namespace is ignored. Values go
                // through Boolean.TryParse, which takes "true" or "false" in any case. For
                // example, <IgnoreWarnings>yes</IgnoreWarnings> fails here.
                if (!settings.TryGetValue(element.Name.LocalName, out var setting) || !Boolean.TryParse(element.Value, out var value))
                {
                    configuration.IsValid = false;
                    configuration.ErrorMessage = String.Format(Strings.ExceptionTextUnknownParameter, $"{element.Name.LocalName}: {element.Value}");
                    // Stops at the first bad element. Settings read before it stay applied, and no
                    // exception is thrown, so callers must check IsValid.
                    break;
                }
                setting(value);
            }
            // The configuration is stored even when it is not valid.
            storage.WorkflowConfiguration = configuration;
        }

        /// <summary>Reads a supported devices file: its communication type, which must be the storage's, and its devices.</summary>
        public static void ConfigureStorageBySupportedDevicesFile(WorkflowStorage storage, string supportedDevicesFile)
        {
            var root = LoadRoot(supportedDevicesFile, "SupportedDevices", Strings.CouldNotParseSupportedDevicesFile);
            // A missing attribute casts to a null string and fails the parse. The parse ignores
            // case, so "dali" gives DALI. Enum.TryParse also accepts numeric text and "Undefined".
            if (!Enum.TryParse((string)root.Attribute("CommType"), true, out CommType commType))
            {
                throw new WorkflowConfiguratorException(String.Format(Strings.CouldNotParseSupportedDevicesFile, supportedDevicesFile));
            }
            if (commType != storage.CommunicationType)
            {
                throw new WorkflowConfiguratorException(
                    $"The supported devices file is for {commType}, not for {storage.CommunicationType}: {supportedDevicesFile}");
            }
            // Device values are trimmed and kept in file order. An empty Device element adds an
            // empty string.
            var devices = root.Elements("Device").Select(device => device.Value.Trim()).ToList();
            // Duplicates are found ignoring case. For example, "ABC" then "abc" throws, naming
            // "ABC", the first spelling seen.
            var twice = devices.GroupBy(device => device, StringComparer.OrdinalIgnoreCase).FirstOrDefault(group => group.Count() > 1);
            if (twice != null)
            {
                throw new WorkflowConfiguratorException(String.Format(Strings.ExceptionTextDoubleEntriesInArray, twice.Key));
            }
            // Replaces any earlier list rather than adding to it.
            storage.SupportedDevices = devices;
        }

        /// <summary>Reads a schedule file: its feature files in order, each relative to the schedule file's folder.</summary>
        public static void ConfigureStorageBySchedulerFile(WorkflowStorage storage, string schedulerFile, bool scheduleOut)
        {
            var root = LoadRoot(schedulerFile, "Schedule", Strings.WrongSchedulerFilePath);
            // Resolving against the schedule file's folder makes relative entries independent of
            // the current directory. Path.Combine lets an absolute entry replace the folder.
            var folder = Path.GetDirectoryName(Path.GetFullPath(schedulerFile));
            var schedule = root.Elements("FeatureFile").Select(file => Path.Combine(folder, file.Value.Trim())).ToList();
            // Every entry is checked before anything is stored, and only the first missing file is
            // reported.
            var missing = schedule.FirstOrDefault(file => !File.Exists(file));
            if (missing != null)
            {
                throw new WorkflowConfiguratorException(String.Format(Strings.WrongSchedulerFilePath, missing));
            }
            storage.Schedule = schedule;
            storage.ScheduleOut = scheduleOut;
        }

        /// <param name="overwriteExistingFile">Whether an existing label data file is overwritten rather than added to.</param>
        public static void ConfigureStorageByLabelDataSettings(WorkflowStorage storage, bool generateLabelData, string labelDataLocation,
            bool overwriteExistingFile, bool includeUniqueIdOfDevice)
        {
            // Only the parent folder must exist, not the file. This check runs even when
            // generateLabelData is false.
            CheckFolderExists(Path.GetDirectoryName(Path.GetFullPath(labelDataLocation)));
            storage.GenerateLabelData = generateLabelData;
            storage.LabelDataLocation = labelDataLocation;
            storage.OverwriteLabelData = overwriteExistingFile;
            storage.IncludeUniqueIdOfDeviceInLabelData = includeUniqueIdOfDevice;
        }

        /// <summary>Sets the printer and label to print on; each must be available.</summary>
        public static void ConfigureStorageByLabelDataPrintingSettings(WorkflowStorage storage, bool printLabels, string printer, string label)
        {
            // Both names are matched ignoring case, and the check runs even when printLabels is
            // false. The storage keeps the caller's spelling.
            if (!LabelPrinters.LabelPrinters.GetAvailablePrinters().Contains(printer, StringComparer.OrdinalIgnoreCase)
                || !LabelPrinters.LabelPrinters.GetAvailableLabels().Contains(label, StringComparer.OrdinalIgnoreCase))
            {
                throw new WorkflowConfiguratorException(Strings.InvalidLabelPrinterCombination);
            }
            storage.PrintLabels = printLabels;
            storage.SelectedPrinter = printer;
            storage.SelectedLabel = label;
        }

        /// <param name="overwriteExistingFiles">Whether existing data logging files are overwritten rather than added to.</param>
        public static void ConfigureStorageByDataLoggingSettings(WorkflowStorage storage, bool dataLogging, string dataLoggingFolder,
            DataLoggingFileGenerationFrequency frequency, bool readDeviceProperties, bool overwriteExistingFiles)
        {
            // Unlike the label data path, the folder itself must exist. The check runs even when
            // dataLogging is false.
            CheckFolderExists(dataLoggingFolder);
            storage.DataLogging = dataLogging;
            storage.DataLoggingFileLocation = dataLoggingFolder;
            storage.DataLoggingFileGenerationFrequency = frequency;
            storage.DataLoggingReadDeviceProperties = readDeviceProperties;
            storage.OverwriteDataLogging = overwriteExistingFiles;
        }

        private static XElement LoadRoot(string file, string rootName, string errorFormat)
        {
            XElement root;
            try
            {
                root = XDocument.Load(file).Root;
            }
            catch (Exception e) when (e is XmlException || e is IOException || e is UnauthorizedAccessException)
            {
                // Only these three exception types are converted; any other exception passes
                // through unchanged.
                throw new WorkflowConfiguratorException(String.Format(errorFormat, file));
            }
            // Only the local name is compared, case-sensitively, so a namespaced root is accepted.
            // A wrong root gives the same message as a parse failure.
            if (root.Name.LocalName != rootName)
            {
                throw new WorkflowConfiguratorException(String.Format(errorFormat, file));
            }
            return root;
        }

        private static void CheckFolderExists(string folder)
        {
            // Directory.Exists is also false for a path that names a file.
            if (!Directory.Exists(folder))
            {
                throw new WorkflowConfiguratorException($"The folder does not exist: {folder}");
            }
        }
    }
}
