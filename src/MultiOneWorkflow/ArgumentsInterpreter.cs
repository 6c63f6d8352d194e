/*
 * Turns the command-line array into typed settings that the rest of the program reads through the
 * internal properties. InterpretArguments resets those properties and requires flag/value pairs.
 * It lowercases every element and maps each flag to a Program.Actions key in a dictionary,
 * rejecting unknown or repeated flags. It then logs warnings for combinations that
 * ArgumentCombinationAnalyzer reports as not recommended, and hands the dictionary to one method
 * per group of settings, which fill the properties. A false result means parsing stopped, possibly
 * after some properties were already set.
 */
using CommLayerInterface;
using Logging;
using MultiOneWorkflow.CommandLineArguments;
using MultiOneWorkflowCore;
using MultiOneWorkflowCore.LabelPrinters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Utility;

namespace MultiOneWorkflow
{
    /// <summary>Examines command line arguments.</summary>
    internal class ArgumentsInterpreter
    {
        /// <summary>
        /// The only value that LabelData accepts for /lbl; it is internal, so other classes in the
        /// assembly can compare against it too.
        /// </summary>
        internal const string PARAMETER_ALL = "all";
        // Valid verbosities
        private const string VERBOSITY_INFO = "info";
        private const string VERBOSITY_WARNING = "warning";
        private const string VERBOSITY_ERROR = "error";
        private const string VERBOSITY_FATAL = "fatal";

        /// <summary>
        /// All flags are lowercase because InterpretArguments lowercases every argument before
        /// matching, so /F and /f name the same flag.
        /// </summary>
        private const string FLAG_FEATURE_FILE = "/f";
        private const string FLAG_PROTOCOL = "/p";
        private const string FLAG_INTERFACE = "/i";
        private const string FLAG_VERBOSITY = "/v";
        private const string FLAG_WORKFLOW_FILE = "/w";
        private const string FLAG_CONTINUE_ON_WARNINGS = "/c";
        private const string FLAG_SCHEDULER = "/s";
        private const string FLAG_SUPPORTED_DEVICES_FILE = "/d";
        private const string FLAG_GENERATE_AND_EXPORT_LABEL_DATA = "/l";
        private const string FLAG_INCLUDE_UNIQUE_ID_OF_DEVICE_IN_LABEL_DATA = "/lu";
        private const string FLAG_GET_AVAILABLE_COMMUNICATION_INTERFACES = "/il";
        private const string FLAG_COMMUNICATION_INTERFACE = "/id";
        //This is used to pass in the communication address to support testing in a system with
        //multiple communication interfaces where all are initialized to address 0x01.
        private const string FLAG_COMMUNICATION_ADDRESS = "/addr";
        // Flags used for datalogging
        private const string FLAG_DATALOGGING_FILE_LOCATION = "/dll";
        private const string FLAG_DATALOGGING_GENERATION_FREQUENCY = "/dlf";
        private const string FLAG_DATALOGGING_READ_DEVICE_PROPERTIES = "/dldp";
        // Valid protocols
        private const string PROTOCOL_DALI = "d";
        private const string PROTOCOL_NFC = "s";
        // Valid frequencies for datalogging
        private const string DATALOGGING_GENERATION_FREQUENCY_DEVICE = "device";
        private const string DATALOGGING_GENERATION_FREQUENCY_DAY = "day";
        private const string DATALOGGING_GENERATION_FREQUENCY_WEEK = "week";
        private const string DATALOGGING_GENERATION_FREQUENCY_MONTH = "month";

        /// <summary>
        /// /pr and /lb are accepted only as a pair, while /prl and /lbl each stand alone; see
        /// LabelData.
        /// </summary>
        private const string FLAG_GET_AVAILABLE_PRINTERS = "/prl";
        private const string FLAG_GET_AVAILABLE_LABELS = "/lbl";
        private const string FLAG_SELECTED_PRINTER = "/pr";
        private const string FLAG_SELECTED_LABEL = "/lb";
        /// <summary>
        /// Maps to Program.Actions.GetAvailableDevice; DeviceIdentify uses its value to set
        /// GetIdentifyOnlyDevice.
        /// </summary>
        private const string FLAG_SELECTED_DEVICE_INFO = "/identifyonly";
        private const string FLAG_CTC_SERIALIZE_VIEWMODELS = "/ctc";

        /// <summary>
        /// Matched in ConvertArgumentToAction like the FLAG_ constants; ScheduleOut becomes true
        /// only when its value is the text true.
        /// </summary>
        private const string PRINT_SCHEDULER_OUTPUT_TO_CONSOLE = "/so";

        // Parsed values from command line

        /// <summary>Gets a value indicating whether [verbosity provided].</summary>
        internal bool VerbosityProvided { get; private set; }
        /// <summary>
        /// Meaningful only when VerbosityProvided is true.
        /// </summary>
        internal Verbosity Verbosity { get; private set; }
        /// <summary>Gets a value indicating whether [feature file provided].</summary>
        internal bool FeatureFileProvided { get; private set; }
        /// <summary>Gets the name of the feature file.</summary>
        internal string FeatureFile { get; private set; }
        /// <summary>Gets a value indicating whether [supported devices file provided].</summary>
        internal bool SupportedDevicesFileProvided { get; private set; }
        /// <summary>Gets the name of the supported devices file.</summary>
        internal string SupportedDevicesFile { get; private set; }
        /// <summary>Gets a value indicating whether [Workflow file provided].</summary>
        internal bool WorkflowFileProvided { get; private set; }
        /// <summary>Gets the name of the deviceworkflow file.</summary>
        internal string WorkflowFile { get; private set; }
        /// <summary>Gets a value indicating whether [protocol provided].</summary>
        internal bool ProtocolProvided { get; private set; }
        /// <summary>
        /// Assigned only when /p or /i is present, and true only if the value parsed to DALI or
        /// NFC; read it together with ProtocolProvided.
        /// </summary>
        internal bool CorrectProtocolProvided { get; private set; }
        /// <summary>
        /// Reset to DALI on each InterpretArguments call, so it stays DALI without a protocol flag
        /// and becomes Undefined for an unrecognised value.
        /// </summary>
        internal CommType ProtocolSelected { get; private set; }
        /// <summary>Gets a value indicating whether [schedule file provided].</summary>
        internal bool ScheduleFileProvided { get; private set; }
        /// <summary>Gets the name of the schedule file.</summary>
        internal string ScheduleFile { get; private set; }
        /// <summary>
        /// Set only for a non-empty /l value; LabelData checks it to warn when /lu is given without
        /// a label location.
        /// </summary>
        internal bool LabelDataLocationProvided { get; private set; }
        internal string LabelDataLocation { get; private set; }
        internal bool GetAvailableCommunicationInterfacePortsProtocolProvided { get; private set; }
        /// <summary>
        /// Same rule as CorrectProtocolProvided, but for the /il value and only when
        /// GetAvailableCommunicationInterfacePortsProtocolProvided is true.
        /// </summary>
        internal bool CorrectGetAvailableCommunicationInterfacesPortsProtocolProvided { get; private set; }
        internal CommType GetAvailableCommunicationInterfacePortsProtocolSelected { get; private set; }
        internal bool CommunicationInterfacePortProvided { get; private set; }
        internal string CommunicationInterfacePort { get; private set; }

        /// <summary>
        /// Filled from /ctc in CityTouchClient; read it only when
        /// CityTouchClientSerializedViewmodelsFileLocationProvided is true.
        /// </summary>
        internal string CityTouchClientSerializedViewmodelsLocation { get; private set; }
        internal bool CityTouchClientSerializedViewmodelsFileLocationProvided { get; private set; }

        internal bool CommunicationAddressProvided { get; private set; }
        /// <summary>
        /// Holds a value only after /addr parsed as a byte; an unparseable value leaves both this
        /// and CommunicationAddressProvided unchanged.
        /// </summary>
        internal byte? CommunicationAddress { get; private set; }
        internal bool IncludeUniqueIdOfDeviceInLabelData { get; private set; }

        /// <summary>
        /// True whenever /prl is present, even when its value is not an accepted printer type, so
        /// check CorrectGetAvailablePrintersTypeProvided as well.
        /// </summary>
        internal bool GetAvailablePrinters { get; private set; }
        internal bool CorrectGetAvailablePrintersTypeProvided { get; private set; }
        internal string GetAvailablePrintersType { get; private set; }

        /// <summary>
        /// True whenever /lbl is present; the value is accepted only if it equals PARAMETER_ALL.
        /// </summary>
        internal bool GetAvailableLabels { get; private set; }
        internal bool CorrectGetAvailableLabelsTypeProvided { get; private set; }
        internal string GetAvailableLabelsType { get; private set; }

        /// <summary>
        /// Both names stay empty unless /pr and /lb are given together.
        /// </summary>
        internal string SelectedPrinter { get; private set; }
        internal string SelectedLabel { get; private set; }

        /// <summary>
        /// Set when exactly one of /pr and /lb is given.
        /// </summary>
        internal bool IncorrectPrinterOrLabelProvided { get; private set; }

        /// <summary>
        /// From /c: true for Strings.Continue and false for Strings.Halt; any other value makes
        /// InterpretArguments return false.
        /// </summary>
        internal bool ContinueOnRecoverableErrors { get; private set; }

        // Datalogging parameters
        /// <summary>Gets a value indicating whether [datalogging file location provided].</summary>
        internal bool DataLoggingFileLocationProvided { get; private set; }
        /// <summary>Gets the name of the datalogging folder.</summary>
        internal string DataLoggingFileLocation { get; private set; }
        /// <summary>
        /// Reset to Device on each call and changed only by a valid /dlf value.
        /// </summary>
        internal DataLoggingFileGenerationFrequency DataLoggingFileGenerationFrequency { get; private set; }
        internal bool DataLoggingReadDeviceProperties { get; private set; }

        internal bool ScheduleOut { get; private set; }

        /// <summary>
        /// True whenever /identifyonly is present, whatever its value; GetIdentifyOnlyDevice
        /// records whether that value is true.
        /// </summary>
        internal bool GetAvailableDeviceIdentify { get; private set; }

        internal bool GetIdentifyOnlyDevice { get; private set; }

        /// <summary>Interprets the arguments.</summary>
        /// <param name="args">The arguments.</param>
        /// <param name="logger">The logger.</param>
        /// <returns>Returns a boolean; false, if arguments cannot be parse, otherwise true.</returns>
        internal bool InterpretArguments(string[] args, ILogging logger)
        {
            // Resets the Provided flags and defaults at the start of each call. Some values, such
            // as WorkflowFile, FeatureFile, CorrectProtocolProvided and CommunicationAddress, are
            // not reset here, so read each one only when its Provided flag is true.
            VerbosityProvided = false;
            FeatureFileProvided = false;
            WorkflowFileProvided = false;
            ScheduleFileProvided = false;
            ProtocolProvided = false;
            ProtocolSelected = CommType.DALI;
            SupportedDevicesFileProvided = false;
            LabelDataLocationProvided = false;
            CityTouchClientSerializedViewmodelsFileLocationProvided = false;
            GetAvailableCommunicationInterfacePortsProtocolProvided = false;
            GetAvailableCommunicationInterfacePortsProtocolSelected = CommType.DALI;
            CommunicationInterfacePortProvided = false;
            ContinueOnRecoverableErrors = false;
            CommunicationAddressProvided = false;
            DataLoggingFileLocationProvided = false;
            DataLoggingFileGenerationFrequency = DataLoggingFileGenerationFrequency.Device;
            DataLoggingReadDeviceProperties = false;
            ScheduleOut = false;
            GetAvailablePrinters = false;
            CorrectGetAvailablePrintersTypeProvided = false;
            GetAvailablePrintersType = string.Empty;
            GetAvailableLabels = false;
            CorrectGetAvailableLabelsTypeProvided = false;
            GetAvailableLabelsType = string.Empty;
            SelectedPrinter = string.Empty;
            SelectedLabel = string.Empty;
            IncorrectPrinterOrLabelProvided = false;
            GetAvailableDeviceIdentify = false;

            // A null array throws, whereas malformed content only makes the method return false.
            if (args == null)
            {
                throw new ArgumentNullException(Strings.ArgumentsInterpreterCommandLineArgumentsNull);
            }
            // Every flag needs a value, so an odd count cannot form pairs. Checking here also lets
            // CreateActionPairs read args[i + 1] without running past the end. For example, "/f
            // a.xml /v" has three elements and is rejected. An empty array is even and yields true
            // with every setting at its default.
            if (!IsEven(args.Length))
            {
                return false;
            }

            // Values are lowercased along with flags, so file paths, port names, printer names and
            // label names reach the properties in lowercase.
            var lowerCasedArguments = ArgumentToLowerCase(args);
            Dictionary<Program.Actions, string> parsedArgs;
            // Unknown flags raise ArgumentException and repeated ones raise
            // DuplicateNameException. Both are logged and end parsing with false before any group
            // fills its settings.
            try
            {
                parsedArgs = CreateActionPairs(lowerCasedArguments);
            }
            catch (DuplicateNameException e)
            {
                logger.Error(e.Message);
                return false;
            }
            catch (ArgumentException e)
            {
                logger.Error(e.Message);
                return false;
            }

            // Runs only after the pairs parsed, so the analyzer sees no unknown flags here. It
            // only logs, so it never stops parsing.
            ShowWarningForUnRecommendedArgumentCombinations(logger, lowerCasedArguments);
            // Verbosity and the /c value are validated first; an invalid one stops here, before
            // the other groups run.
            if (!WorkflowConfiguration(parsedArgs, logger))
            {
                // This means that it was not passed to us the expected arguments
                return false;
            }
            // Each of these groups reads only its own keys and the properties it sets itself, so
            // their order among one another does not change the result.
            DeviceIdentify(parsedArgs);

            Features(parsedArgs);
            ConnectionSettings(parsedArgs);
            Scheduler(parsedArgs, logger);
            LabelData(parsedArgs, logger);
            CityTouchClient(parsedArgs);
            // Runs last and can still fail on a bad /dlf value after the earlier groups have
            // already filled their properties.
            if (!DataLogging(parsedArgs, logger))
            {
                return false;
            }
            return true;
        }
        private static string[] ArgumentToLowerCase(string[] args)
        {
            // Uses the invariant culture, so matching against the lowercase flag constants does
            // not depend on the user's locale.
            return Array.ConvertAll(args, input => input.ToLowerInvariant());
        }
        /// <summary>Creates the action pairs.</summary>
        /// <param name="args">The arguments.</param>
        /// <returns>Returns a dictionary that maps action to string value.</returns>
        private static Dictionary<Program.Actions, string> CreateActionPairs(string[] args)
        {
            // Keys are Program.Actions values, so two flags that map to the same action, such as
            // /p and /i, count as a repeat.
            Dictionary<Program.Actions, string> parsedArgs = new Dictionary<Program.Actions, string>();
            // Steps by two: even indices hold flags and odd indices hold their values. For
            // example, {"/v", "info", "/w", "flow.xml"} yields Verbosity → info and WorkflowFile →
            // flow.xml.
            for (int i = 0; i < args.Length; i = i + 2)
            {
                // If an argument is not of action type, exception is thrown
                AddToDictionary(args[i], args[i + 1], parsedArgs);
            }
            return parsedArgs;
        }
        /// <summary>Adds to dictionary.</summary>
        /// <param name="action">The action.</param>
        /// <param name="value">The value.</param>
        /// <param name="parsedArgs">The parsed arguments.</param>
        /// <exception cref="System.Data.DuplicateNameException"></exception>
        /// <exception cref="System.ArgumentException"></exception>
        private static void AddToDictionary(string action, string value, IDictionary<Program.Actions, string> parsedArgs)
        {
            // An unrecognised flag throws ArgumentException here, before the duplicate check is
            // reached.
            Program.Actions actionKey = ConvertArgumentToAction(action);
            // A repeated action is rejected rather than overwritten, so a later value never
            // silently replaces an earlier one.
            if (parsedArgs.ContainsKey(actionKey))
            {
                throw new DuplicateNameException(
                   string.Format(CultureInfo.CurrentCulture, Strings.ArgumentsInterpreterCommandUsedMultipleTimes, actionKey));
            }
            parsedArgs.Add(actionKey, value);
        }
        /// <summary>
        /// Converts the argument to action.
        /// </summary>
        /// <param name="flag">The flag.</param>
        /// <returns>Returns Action that the flag is mapped to</returns>
        /// <exception cref="System.ArgumentException">
        /// Converts string flag to type Action
        /// </exception>
        private static Program.Actions ConvertArgumentToAction(string flag)
        {
            // Compared case-sensitively against lowercase constants; callers pass lowercased
            // input, so matching is effectively case-insensitive.
            switch (flag)
            {
                case FLAG_FEATURE_FILE:
                    return Program.Actions.FeatureFile;
                case FLAG_WORKFLOW_FILE:
                    return Program.Actions.WorkflowFile;
                case FLAG_SUPPORTED_DEVICES_FILE:
                    return Program.Actions.SupportedDevicesFile;
                case FLAG_PROTOCOL:
                // /p and /i both select the protocol action.
                case FLAG_INTERFACE:
                    return Program.Actions.Protocol;
                case FLAG_VERBOSITY:
                    return Program.Actions.Verbosity;
                case FLAG_CONTINUE_ON_WARNINGS:
                    return Program.Actions.ContinueOnRecoverableErrors;
                case FLAG_SCHEDULER:
                    return Program.Actions.Scheduler;
                case FLAG_GENERATE_AND_EXPORT_LABEL_DATA:
                    return Program.Actions.GenerateAndExportLabelData;
                case FLAG_INCLUDE_UNIQUE_ID_OF_DEVICE_IN_LABEL_DATA:
                    return Program.Actions.IncludeUniqueIdOfDeviceInLabelData;
                case FLAG_CTC_SERIALIZE_VIEWMODELS:
                    return Program.Actions.CityTouchClientSerializeViewmodelsOutputFileLocation;
                case FLAG_GET_AVAILABLE_COMMUNICATION_INTERFACES:
                    return Program.Actions.GetAvailableCommunicationInterfacePorts;
                case FLAG_COMMUNICATION_INTERFACE:
                    return Program.Actions.CommunicationInterfacePort;
                case FLAG_COMMUNICATION_ADDRESS:
                    return Program.Actions.CommunicationAddress;
                case FLAG_DATALOGGING_FILE_LOCATION:
                    return Program.Actions.DataLoggingFileLocation;
                case FLAG_DATALOGGING_GENERATION_FREQUENCY:
                    return Program.Actions.DataLoggingFileGenerationFrequency;
                case FLAG_DATALOGGING_READ_DEVICE_PROPERTIES:
                    return Program.Actions.DataLoggingReadDeviceProperties;
                case PRINT_SCHEDULER_OUTPUT_TO_CONSOLE:
                    return Program.Actions.ScheduleOutToConsole;
                case FLAG_GET_AVAILABLE_PRINTERS:
                    return Program.Actions.GetAvailablePrinters;
                case FLAG_GET_AVAILABLE_LABELS:
                    return Program.Actions.GetAvailableLabels;
                case FLAG_SELECTED_PRINTER:
                    return Program.Actions.SelectedPrinter;
                case FLAG_SELECTED_LABEL:
                    return Program.Actions.SelectedLabel;
                case FLAG_SELECTED_DEVICE_INFO:
                    return Program.Actions.GetAvailableDevice;
                // Any unlisted text lands here, including a value that slid into a flag position.
                // For example, "/f a.xml b.xml /v" has four elements, so it pairs b.xml with /v
                // and rejects b.xml as an unknown flag.
                default:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Strings.ArgumentsInterpreterUnknownFlag, flag));
            }
        }
        /// <summary>
        /// Parses the verbosity level.
        /// </summary>
        /// <param name="verbosity">The verbosity.</param>
        /// <returns>Returns Verbosity of the passed verbosity level string</returns>
        /// <exception cref="System.ArgumentException">Throws argument exception if the string
        /// cannot be converted to a valid Verbosity type.</exception>
        private static Verbosity ParseVerbosityLevel(string verbosity)
        {
            // The input is already lowercase. An unlisted level throws, and WorkflowConfiguration
            // turns that into a logged error and a false result.
            switch (verbosity)
            {
                case VERBOSITY_INFO:
                    return Verbosity.Info;
                case VERBOSITY_WARNING:
                    return Verbosity.Warning;
                case VERBOSITY_ERROR:
                    return Verbosity.Error;
                case VERBOSITY_FATAL:
                    return Verbosity.Fatal;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Strings.UnknownVerbosityLevel, verbosity));
            }
        }
        /// <summary>
        /// Parses the string to identify whether continue or halt was passed
        /// </summary>
        /// <param name="continueOnWarnings">The string.</param>
        /// <returns>
        /// Returns true for continue and false for halt
        /// </returns>
        /// <exception cref="System.ArgumentException">Throws argument exception if the
        /// string matches neither continue nor halt</exception>
        private static bool ParseContinueOnWarnings(string continueOnWarnings)
        {
            // The value arrives lowercased and is compared as-is against the resource texts. A
            // value matching neither throws, and WorkflowConfiguration logs that as an error.
            if (continueOnWarnings == Strings.Continue)
            {
                return true;
            }
            else if (continueOnWarnings == Strings.Halt)
            {
                return false;
            }
            else
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Strings.InvalidCommandLineArguments, continueOnWarnings));
            }
        }
        /// <summary>
        /// Unlike the other parsers, this one never throws: an unknown value becomes
        /// CommType.Undefined, and callers derive their Correct...Provided flags from that. For
        /// example, "/p x" gives ProtocolSelected Undefined and CorrectProtocolProvided false.
        /// </summary>
        private static CommType ParseSelectedProtocol(string selectedProtocol)
        {
            switch (selectedProtocol)
            {
                case PROTOCOL_DALI:
                    return CommType.DALI;
                case PROTOCOL_NFC:
                    return CommType.NFC;
                default:
                    return CommType.Undefined;
            }
        }
        /// <summary>
        /// Determines whether the specified number is even.
        /// </summary>
        /// <param name="i">The number.</param>
        /// <returns>True if i is even, otherwise false</returns>
        private static bool IsEven(int i)
        {
            // For example, 4 % 2 is 0, so four arguments pass, while 3 % 2 is 1 and fails.
            return (i % 2) == 0;
        }
        /// <summary>
        /// Parses the data logging file generation frequency.
        /// </summary>
        /// <param name="frequency">The frequency.</param>
        /// <returns>Returns frequency represented as DataLoggingFileGenerationFrequency, otherwise exception</returns>
        /// <exception cref="System.ArgumentException">
        /// </exception>
        private static DataLoggingFileGenerationFrequency ParseDataLoggingFileGenerationFrequency(string frequency)
        {
            // Accepts only these four lowercase names; anything else throws, and DataLogging logs
            // it and returns false.
            switch (frequency)
            {
                case DATALOGGING_GENERATION_FREQUENCY_DEVICE:
                    return DataLoggingFileGenerationFrequency.Device;
                case DATALOGGING_GENERATION_FREQUENCY_DAY:
                    return DataLoggingFileGenerationFrequency.Day;
                case DATALOGGING_GENERATION_FREQUENCY_WEEK:
                    return DataLoggingFileGenerationFrequency.Week;
                case DATALOGGING_GENERATION_FREQUENCY_MONTH:
                    return DataLoggingFileGenerationFrequency.Month;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Strings.UnknownDataLoggingFileGenerationFrequency, frequency));
            }
        }
        /// <summary>
        /// Builds its own factory and analyzer from the lowercased arguments and logs one warning
        /// per reported pair, naming both flags. Any exception from the analysis is logged as an
        /// error and swallowed, so it never fails interpretation.
        /// </summary>
        private void ShowWarningForUnRecommendedArgumentCombinations(ILogging logger, string[] lowerCasedArguments)
        {
            try
            {
                var commandLineArgumentsFactory = new CommandLineArgumentsFactory();
                var analyzer = new ArgumentCombinationAnalyzer(commandLineArgumentsFactory);
                var unrecommendedCombinations = analyzer.CombinationsNotRecommended(lowerCasedArguments);
                foreach (var combination in unrecommendedCombinations)
                {
                    logger.Warning(
                        string.Format(CultureInfo.CurrentCulture, Strings.ParameterCombinationNotRecommended, combination.Key.Flag,
                            combination.Value.Flag));
                }
            }
            catch (Exception e)
            {
                logger.Error(e.Message);
            }
        }
        /// <summary>
        /// Parses the workflow configuration arguments.
        /// </summary>
        /// <param name="parsedArgs">The parsed arguments.</param>
        /// <param name="logger">The logger.</param>
        private bool WorkflowConfiguration(Dictionary<Program.Actions, string> parsedArgs, ILogging logger)
        {
            // Each key is optional; an absent one keeps the default set at the start of
            // InterpretArguments.
            if (parsedArgs.ContainsKey(Program.Actions.Verbosity))
            {
                try // to parse the verbosity level
                {
                    // VerbosityProvided is set only after parsing succeeds, so a bad level leaves
                    // it false.
                    Verbosity = ParseVerbosityLevel(parsedArgs[Program.Actions.Verbosity]);
                    VerbosityProvided = true;
                }
                catch (ArgumentException e)
                {
                    logger.Error(e.Message);
                    return false;
                }
            }
            if (parsedArgs.ContainsKey(Program.Actions.ContinueOnRecoverableErrors))
            {
                try
                {
                    // An invalid value fails the whole interpretation and leaves
                    // ContinueOnRecoverableErrors false.
                    ContinueOnRecoverableErrors =
                        ParseContinueOnWarnings(parsedArgs[Program.Actions.ContinueOnRecoverableErrors]);
                }
                catch (ArgumentException e)
                {
                    logger.Error(e.Message);
                    return false;
                }
            }
            // File names are stored as given (already lowercased), with no check that the files
            // exist.
            if (parsedArgs.ContainsKey(Program.Actions.WorkflowFile))
            {
                WorkflowFile = parsedArgs[Program.Actions.WorkflowFile];
                WorkflowFileProvided = true;
            }
            if (parsedArgs.ContainsKey(Program.Actions.SupportedDevicesFile))
            {
                SupportedDevicesFile = parsedArgs[Program.Actions.SupportedDevicesFile];
                SupportedDevicesFileProvided = true;
            }

            return true;
        }
        /// <summary>
        /// Features this instance.
        /// </summary>
        /// <param name="parsedArgs">The parsed arguments.</param>
        private void Features(Dictionary<Program.Actions, string> parsedArgs)
        {
            if (parsedArgs.ContainsKey(Program.Actions.FeatureFile))
            {
                FeatureFile = parsedArgs[Program.Actions.FeatureFile];
                FeatureFileProvided = true;
            }
        }
        private void Scheduler(Dictionary<Program.Actions, string> parsedArgs, ILogging logger)
        {
            if (parsedArgs.ContainsKey(Program.Actions.Scheduler))
            {
                ScheduleFile = parsedArgs[Program.Actions.Scheduler];
                ScheduleFileProvided = true;
            }
            // Any value other than true, such as yes, leaves ScheduleOut false without an error.
            if (parsedArgs.ContainsKey(Program.Actions.ScheduleOutToConsole))
            {
                ScheduleOut = parsedArgs[Program.Actions.ScheduleOutToConsole]
                    .ToLower(CultureInfo.CurrentCulture)
                    .Equals("true");
                // Relies on the /s check above having run first; /so without /s only produces a
                // warning, and ScheduleOut keeps its parsed value.
                if (!ScheduleFileProvided)
                {
                    logger.Warning(
                        string.Format(Strings.ParameterMissing, "ScheduleOutToConsole", "SchedulerFile"));
                }
            }
        }
        private void LabelData(Dictionary<Program.Actions, string> parsedArgs, ILogging logger)
        {
            if (parsedArgs.ContainsKey(Program.Actions.GenerateAndExportLabelData))
            {
                LabelDataLocation = parsedArgs[Program.Actions.GenerateAndExportLabelData];
                // An empty value keeps LabelDataLocationProvided false, even though
                // LabelDataLocation is set to the empty string.
                if (!string.IsNullOrEmpty(LabelDataLocation))
                {
                    LabelDataLocationProvided = true;
                }
            }
            if (parsedArgs.ContainsKey(Program.Actions.IncludeUniqueIdOfDeviceInLabelData))
            {
                IncludeUniqueIdOfDeviceInLabelData = parsedArgs[Program.Actions.IncludeUniqueIdOfDeviceInLabelData]
                    .ToLower(CultureInfo.CurrentCulture)
                    .Equals("true");
                // Relies on the /l handling above; /lu without a label location only produces a
                // warning.
                if (!LabelDataLocationProvided)
                {
                    logger.Warning(
                        string.Format(Strings.ParameterMissing, "IncludeUniqueIdOfDeviceInLabelData",
                            "GenerateAndExportLabelData"));
                }
            }
            if (parsedArgs.ContainsKey(Program.Actions.GetAvailablePrinters))
            {
                GetAvailablePrinters = true;
                GetAvailablePrintersType = parsedArgs[Program.Actions.GetAvailablePrinters];
                // Lowercased again with the invariant culture before the lookup in
                // AvailablePrinterTypes; a value that does not match still leaves
                // GetAvailablePrinters true.
                if (AvailablePrinterTypes.Contains(GetAvailablePrintersType.ToLower(CultureInfo.InvariantCulture)))
                {
                    CorrectGetAvailablePrintersTypeProvided = true;
                }
            }
            if (parsedArgs.ContainsKey(Program.Actions.GetAvailableLabels))
            {
                GetAvailableLabels = true;
                GetAvailableLabelsType = parsedArgs[Program.Actions.GetAvailableLabels];
                // An exact, case-sensitive comparison with all; because the value is already
                // lowercase, ALL on the command line also matches.
                if (GetAvailableLabelsType.Equals(PARAMETER_ALL))
                {
                    CorrectGetAvailableLabelsTypeProvided = true;
                }
            }
            // Both flags must be given together. For example, /pr with /lb sets both names, while
            // /pr alone sets IncorrectPrinterOrLabelProvided and leaves both names empty.
            if (parsedArgs.ContainsKey(Program.Actions.SelectedPrinter) &&
                parsedArgs.ContainsKey(Program.Actions.SelectedLabel))
            {
                SelectedPrinter = parsedArgs[Program.Actions.SelectedPrinter];
                SelectedLabel = parsedArgs[Program.Actions.SelectedLabel];
            }
            else if (parsedArgs.ContainsKey(Program.Actions.SelectedPrinter) ||
                     parsedArgs.ContainsKey(Program.Actions.SelectedLabel))
            {
                IncorrectPrinterOrLabelProvided = true;
            }
        }

        /// <summary>
        /// Protocol - dali  or nfc /p /i
        /// </summary>
        /// <param name="parsedArgs">The parsed arguments.</param>
        private void ConnectionSettings(Dictionary<Program.Actions, string> parsedArgs)
        {
            // The protocol, /il and /id are handled independently; each sets its Provided flag
            // only when its key is present.
            if (parsedArgs.ContainsKey(Program.Actions.Protocol))
            {
                ProtocolSelected = ParseSelectedProtocol(parsedArgs[Program.Actions.Protocol]);
                // Assigned only inside this branch, so read it only when ProtocolProvided is true.
                CorrectProtocolProvided = ProtocolSelected == CommType.DALI || ProtocolSelected == CommType.NFC;
                ProtocolProvided = true;
            }
            if (parsedArgs.ContainsKey(Program.Actions.GetAvailableCommunicationInterfacePorts))
            {
                GetAvailableCommunicationInterfacePortsProtocolSelected = ParseSelectedProtocol(
                           parsedArgs[Program.Actions.GetAvailableCommunicationInterfacePorts]);
                CorrectGetAvailableCommunicationInterfacesPortsProtocolProvided = GetAvailableCommunicationInterfacePortsProtocolSelected == CommType.DALI
                    || GetAvailableCommunicationInterfacePortsProtocolSelected == CommType.NFC;
                GetAvailableCommunicationInterfacePortsProtocolProvided = true;
            }
            if (parsedArgs.ContainsKey(Program.Actions.CommunicationInterfacePort))
            {
                // The port name is stored as given, with no check against the available ports.
                CommunicationInterfacePort = parsedArgs[Program.Actions.CommunicationInterfacePort];
                CommunicationInterfacePortProvided = true;
            }
        }
        /// <summary>
        /// To identify the devices in the communication interface port for testing purpose. 
        /// </summary>
        /// <param name="parsedArgs">The parsed arguments.</param>
        private void DeviceIdentify(Dictionary<Program.Actions, string> parsedArgs)
        {
            // The flag's presence alone sets GetAvailableDeviceIdentify; its value only decides
            // GetIdentifyOnlyDevice.
            if (parsedArgs.ContainsKey(Program.Actions.GetAvailableDevice))
            {
                GetAvailableDeviceIdentify = true;
                GetIdentifyOnlyDevice = parsedArgs[Program.Actions.GetAvailableDevice]
                    .ToLower(CultureInfo.CurrentCulture)
                    .Equals("true");
            }
        }
        /// <summary>
        /// Parses the CityTouchClient view model output location and the communication address.
        /// </summary>
        /// <param name="parsedArgs">The parsed arguments.</param>
        private void CityTouchClient(Dictionary<Program.Actions, string> parsedArgs)
        {
            if (parsedArgs.ContainsKey(Program.Actions.CityTouchClientSerializeViewmodelsOutputFileLocation))
            {
                CityTouchClientSerializedViewmodelsLocation =
                    parsedArgs[Program.Actions.CityTouchClientSerializeViewmodelsOutputFileLocation];
                CityTouchClientSerializedViewmodelsFileLocationProvided = true;
            }
            if (parsedArgs.ContainsKey(Program.Actions.CommunicationAddress))
            {
                var address = parsedArgs[Program.Actions.CommunicationAddress];
                // byte.TryParse accepts decimal text from 0 to 255 in the current culture. Values
                // such as 256, -1 or hexadecimal text like 0x01 fail and leave the address unset,
                // without any log entry.
                if (byte.TryParse(address, out var addressValue))
                {
                    CommunicationAddress = addressValue;
                    CommunicationAddressProvided = true;
                }
            }
        }
        /// <summary>
        /// Returns false only for an invalid /dlf value; a missing location only produces warnings.
        /// </summary>
        private bool DataLogging(Dictionary<Program.Actions, string> parsedArgs, ILogging logger)
        {
            /* Datalogging arguments */
            if (parsedArgs.ContainsKey(Program.Actions.DataLoggingFileLocation))
            {
                DataLoggingFileLocation = parsedArgs[Program.Actions.DataLoggingFileLocation];
                // An empty location keeps DataLoggingFileLocationProvided false, which then
                // triggers the warnings below for /dlf and /dldp.
                if (!string.IsNullOrEmpty(DataLoggingFileLocation))
                {
                    DataLoggingFileLocationProvided = true;
                }
            }
            if (parsedArgs.ContainsKey(Program.Actions.DataLoggingFileGenerationFrequency))
            {
                try
                {
                    // On failure, the frequency keeps the Device default set by
                    // InterpretArguments.
                    DataLoggingFileGenerationFrequency = ParseDataLoggingFileGenerationFrequency(
                        parsedArgs[Program.Actions.DataLoggingFileGenerationFrequency]);
                }
                catch (ArgumentException e)
                {
                    logger.Error(e.Message);
                    return false;
                }
                // Depends on the location handling at the top of this method having run first.
                if (!DataLoggingFileLocationProvided)
                {
                    logger.Warning(
                        string.Format(Strings.ParameterMissing, "DataLoggingFileGenerationFrequency",
                            "DataLoggingFileLocation"));
                }
            }
            if (parsedArgs.ContainsKey(Program.Actions.DataLoggingReadDeviceProperties))
            {
                // Only the text true enables reading device properties; any other value leaves it
                // false without an error.
                DataLoggingReadDeviceProperties = parsedArgs[Program.Actions.DataLoggingReadDeviceProperties]
                    .ToLower(CultureInfo.CurrentCulture).Equals("true");
                if (!DataLoggingFileLocationProvided)
                {
                    logger.Warning(
                        string.Format(Strings.ParameterMissing, "DataLoggingReadDeviceProperties",
                            "DataLoggingFileLocation"));
                }
            }

            return true;
        }
    }
}
