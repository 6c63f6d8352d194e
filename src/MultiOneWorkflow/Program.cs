/*
 * Runs a device-configuration workflow from the command line. It parses the arguments, creates
 * three loggers and checks licensing, then fills one shared WorkflowStorage step by step before
 * starting a WorkflowExecutor and blocking until it finishes. Each step returns an ExitCode, and
 * CheckExitCode ends the process on the first failure, so later steps can rely on what earlier
 * ones stored: ConnectionSettings sets CommunicationType before the workflow file is validated,
 * and DeviceInfo sets IdentifyOnly before FeatureFile and ScheduleFile check it. The listing
 * options for interfaces, printers and labels print their results and end the process before any
 * workflow runs. The executor's Done event pulses _waitObject to release Main, and the process
 * returns the storage's LastExitCode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Activities;
using ActivitiesExecutor;
using CommLayerInterface;
using DaliCommunicationModule;
using Logging;
using MultiOneWorkflowCore;
using MultiOneWorkflowCore.Factories;
using MultiOneWorkflowCore.LabelPrinters;
using NfcCommunication;
using PrivilegesWrapper;
using Utility;

namespace MultiOneWorkflow
{
    public class Program
    {
        /// <summary>
        /// Interface name that GetIdsOfAvailableProtocols treats as a port of its own, mapping it
        /// to itself instead of walking its child items.
        /// </summary>
        private const string SIMPLESET_INTERFACE = "LCN9600";

        /// <summary>
        /// Logger names given to LoggerFactory in Main. All three loggers write to the same rolling
        /// log file, and only the first two also write to debug output.
        /// </summary>
        private const string VERBOSE_LOGGER_NAME = "MultiOne Workflow CLI log Verbose";
        private const string LOG_ALWAYS_LOGGER_NAME = "MultiOne Workflow CLI log Always";
        private const string LOG_FILE = "MultiOne Workflow CLI log to file";

        /// <summary>
        /// Shared by Main, the configuration steps and the event handlers. _storage is filled
        /// completely before _executor is created and given it.
        /// </summary>
        private static ILogging _log;
        private static ILogging _logAlways;
        private static ILogging _logFile;
        private static WorkflowExecutor _executor;
        private static WorkflowStorage _storage;
        private static PrivilegesInterfaceWrapper _privileges;

        /// <summary>
        /// Main holds this lock while it starts the executor and waits on it, and DoneHandler
        /// pulses it when execution ends.
        /// </summary>
        private static readonly Object _waitObject = new Object();

        internal enum Actions
        {
            Unknown,
            FeatureFile,
            WorkflowFile,
            Protocol,
            Verbosity,
            ContinueOnRecoverableErrors,
            Scheduler,
            SupportedDevicesFile,
            GenerateAndExportLabelData,
            CityTouchClientSerializeViewmodelsOutputFileLocation,
            GetAvailableCommunicationInterfacePorts,
            CommunicationInterfacePort,
            CommunicationAddress,
            IncludeUniqueIdOfDeviceInLabelData,
            DataLoggingFileLocation,
            DataLoggingFileGenerationFrequency,
            DataLoggingReadDeviceProperties,
            ScheduleOutToConsole,
            GetAvailablePrinters,
            GetAvailableLabels,
            SelectedPrinter,
            SelectedLabel,
            GetAvailableDevice
        }

        public static int Main(String[] args)
        {
            Thread.CurrentThread.Name = "MainThread";

            // The handler is attached to the whole AppDomain, so an unhandled exception on any
            // thread, including this one, is logged and ends the process.
            AppDomain.CurrentDomain.UnhandledException += UnhandledException;

            ArgumentsInterpreter interpreter = new ArgumentsInterpreter();
            // The log file sits under the application data path returned by AssemblyInfo, joined
            // with the rolling log file name.
            string logLocation = Path.Combine(AssemblyInfo.GetApplicationDataPathWithApplicationSpecificHash(), Strings.RollingLogFile);
            _log = LoggerFactory.CreateLogger(VERBOSE_LOGGER_NAME, new List<Tuple<LogType, string>> { new Tuple<LogType, string>(LogType.RollingFile, logLocation), new Tuple<LogType, string>(LogType.Debug, null) }, true);
            _logAlways = LoggerFactory.CreateLogger(LOG_ALWAYS_LOGGER_NAME, new List<Tuple<LogType, string>> { new Tuple<LogType, string>(LogType.RollingFile, logLocation), new Tuple<LogType, string>(LogType.Debug, null) }, false, true);
            _logFile = LoggerFactory.CreateLogger(LOG_FILE, new List<Tuple<LogType, string>> { new Tuple<LogType, string>(LogType.RollingFile, logLocation) }, false);
            _storage = new CliStorageFactory().GetWorkflowStorage();

            // Arguments are parsed only after the loggers exist, because parse errors and the help
            // text are written through _log.
            CheckExitCode(InterpretArguments(args, interpreter));

            // Verbosity is applied only after parsing, so messages logged during parsing use the
            // logger's initial verbosity.
            if (interpreter.VerbosityProvided)
            {
                _log.SetVerbosity(interpreter.Verbosity);
            }

            // The raw argument line goes only to the file logger, joined with single spaces.
            _logFile.Info(String.Join(" ", args));

            _log.Info(WorkflowUtility.GetVersion());
            _log.Info(SystemInfo.FullSystemInfo);

            // Licensing is checked before any listing option, so even listing ports needs an
            // activated installation.
            CheckExitCode(TimeBombAndActivation());

            // Each listing option ends the process whatever its result, so at most one runs.
            // Interfaces are checked before printers, and printers before labels.
            if (interpreter.GetAvailableCommunicationInterfacePortsProtocolProvided)
            {
                ExitWithCode(ShowAvailableInterfaces(interpreter));
            }

            if (interpreter.GetAvailablePrinters)
            {
                ExitWithCode(ShowAvailablePrinters(interpreter));
            }

            if (interpreter.GetAvailableLabels)
            {
                ExitWithCode(ShowAvailableLabels(interpreter));
            }

            // Must run before WorkflowConfigurationFile, whose validator is picked by
            // _storage.CommunicationType.
            CheckExitCode(ConnectionSettings(interpreter));

            // DeviceInfo has to run before FeatureFile and ScheduleFile, because both skip their
            // work when _storage.IdentifyOnly is set.
            if (interpreter.GetAvailableDeviceIdentify)
            {
                CheckExitCode(DeviceInfo(interpreter));
            }
            CheckExitCode(FeatureFile(interpreter));
            CheckExitCode(LabelDataFile(interpreter));
            CheckExitCode(WorkflowConfigurationFile(interpreter));
            CheckExitCode(CityTouchSettings(interpreter));
            CheckExitCode(SupportedDevices(interpreter));
            CheckExitCode(ScheduleFile(interpreter));
            CheckExitCode(DataLoggingSettings(interpreter));
            CheckExitCode(LabelDataPrinting(interpreter));
            // Cannot fail. It runs after the workflow file is loaded, so its command-line value of
            // IgnoreWarnings is the one that stays in the configuration.
            WorkflowSettings(interpreter);

            _executor = new CliExecutorFactory().GetExecutor(_storage, false);
            _executor.Done += DoneHandler;
            _executor.LoggableEvent += LoggableEventHandler;
            // The lock is held across Start and Wait. Monitor.Wait releases it while waiting, so a
            // Done event raised on another thread blocks in Pulse until Main is waiting and cannot
            // be missed.
            lock (_waitObject)
            {
                _executor.Start();
                Wait(_waitObject);
            }
            // LastExitCode is read from storage after the executor has signalled Done.
            return (int)_storage.LastExitCode;
        }

        /// <summary>
        /// Ends the process even on Success. It is used for the listing options, which never go on
        /// to run a workflow.
        /// </summary>
        private static void ExitWithCode(ExitCode code)
        {
            Environment.Exit((int)code);
        }

        /// <summary>
        /// Environment.Exit does not return, so Main reaches its next step only when the code is
        /// Success.
        /// </summary>
        private static void CheckExitCode(ExitCode code)
        {
            if (code != ExitCode.Success)
            {
                Environment.Exit((int)code);
            }
        }

        /// <summary>
        /// Only IgnoreWarnings is changed here. The other flags are read from the loaded workflow
        /// configuration and logged as enabled or disabled.
        /// </summary>
        private static void WorkflowSettings(ArgumentsInterpreter interpreter)
        {
            _storage.WorkflowConfiguration.IgnoreWarnings = interpreter.ContinueOnRecoverableErrors;
            string action = _storage.WorkflowConfiguration.IgnoreWarnings ? Strings.Continue : Strings.Halt;
            _log.Info(String.Format(Strings.OnWarnings, action));
            _log.Info(_storage.WorkflowConfiguration.WriteAndVerify ? Strings.UsingWriteAndVerify : Strings.UsingWriteWithoutVerify);

            string mdc = _storage.WorkflowConfiguration.MultipleDeviceConfiguring ? Strings.EnabledText : Strings.DisabledText;
            _log.Info(String.Format(Strings.MultipleDeviceConfiguringEnabled, mdc));

            string commissionAll = _storage.WorkflowConfiguration.CommissionAll ? Strings.EnabledText : Strings.DisabledText;
            _log.Info(String.Format(Strings.CommissionAllEnabled, commissionAll));

            string checkDeviceModel = _storage.WorkflowConfiguration.CheckDeviceModel ? Strings.EnabledText : Strings.DisabledText;
            _log.Info(String.Format(Strings.CheckDeviceModelEnabled, checkDeviceModel));

            string daliFactoryNew = _storage.WorkflowConfiguration.DaliFactoryNew ? Strings.EnabledText : Strings.DisabledText;
            _log.Info(String.Format(Strings.DaliFactoryNew, daliFactoryNew));
        }

        /// <summary>
        /// In identify-only mode no feature configuration is needed, so the check is skipped.
        /// </summary>
        private static ExitCode FeatureFile(ArgumentsInterpreter interpreter)
        {
            bool shouldExit = false;

            if (_storage.IdentifyOnly)
            {
                _log.Info(String.Format(Strings.SkipFeatureConfigurations));
                return ExitCode.Success;
            }

            // A feature file or a schedule file is required. Missing both prints help and returns
            // WrongCLIArguments.
            if (!interpreter.FeatureFileProvided && !interpreter.ScheduleFileProvided)
            {
                _log.Error(Strings.NoFeatureOrScheduleFile);
                shouldExit = true;
            }

            if (shouldExit)
            {
                PrintHelp();
                return ExitCode.WrongCLIArguments;
            }

            // Set even when only a schedule file was given, in which case it holds whatever the
            // interpreter has for FeatureFile.
            _storage.FileLocation = interpreter.FeatureFile;

            return ExitCode.Success;
        }

        /// <summary>
        /// Copies the serialized viewmodels location and the communication address when they are
        /// given, and always returns Success.
        /// </summary>
        private static ExitCode CityTouchSettings(ArgumentsInterpreter interpreter)
        {
            if (interpreter.CityTouchClientSerializedViewmodelsFileLocationProvided)
            {
                _storage.CityTouchClientSerializedViewmodelsLocation = interpreter.CityTouchClientSerializedViewmodelsLocation;
            }

            if (interpreter.CommunicationAddressProvided)
            {
                _storage.CommunicationAddress = interpreter.CommunicationAddress;
            }

            return ExitCode.Success;
        }

        /// <summary>
        /// Only WorkflowConfiguratorException is mapped to FailedToLoadLabelData. Other exceptions
        /// are not caught here and reach the unhandled-exception handler.
        /// </summary>
        private static ExitCode LabelDataFile(ArgumentsInterpreter interpreter)
        {
            if (interpreter.LabelDataLocationProvided)
            {
                try
                {
                    WorkflowConfigurator.ConfigureStorageByLabelDataSettings(_storage, true, interpreter.LabelDataLocation, false,
                        interpreter.IncludeUniqueIdOfDeviceInLabelData);
                }
                catch (WorkflowConfiguratorException e)
                {
                    _log.Error(e.Message);
                    return ExitCode.FailedToLoadLabelData;
                }
            }
            return ExitCode.Success;
        }

        /// <summary>
        /// The invalid-combination flag is checked first. Printing is configured only when both the
        /// printer and the label are non-empty. A null string makes ?.Length &gt; 0 false, so a
        /// printer with a null label is skipped and still returns Success.
        /// </summary>
        private static ExitCode LabelDataPrinting(ArgumentsInterpreter interpreter)
        {
            if (interpreter.IncorrectPrinterOrLabelProvided)
            {
                _log.Error(Strings.InvalidLabelPrinterCombination);
                return ExitCode.PrinterProblem;
            }
            if (interpreter.SelectedPrinter?.Length > 0)
            {
                if (interpreter.SelectedLabel?.Length > 0)
                {
                    try
                    {
                        WorkflowConfigurator.ConfigureStorageByLabelDataPrintingSettings(_storage, true,
                        interpreter.SelectedPrinter, interpreter.SelectedLabel);
                    }
                    catch (WorkflowConfiguratorException e)
                    {
                        _log.Error(e.Message);
                        return ExitCode.PrinterProblem;
                    }
                }
            }
            return ExitCode.Success;
        }

        /// <summary>
        /// The file location is stored before the file is checked for existence. Loading can fail
        /// in two ways: a configurator exception, or a configuration that loads but reports IsValid
        /// false.
        /// </summary>
        private static ExitCode WorkflowConfigurationFile(ArgumentsInterpreter interpreter)
        {
            if (interpreter.WorkflowFileProvided)
            {
                _storage.WorkflowConfigurationFileLocation = interpreter.WorkflowFile;

                if (!File.Exists(interpreter.WorkflowFile))
                {
                    _log.Error(String.Format(Strings.WrongWorkflowFile, interpreter.WorkflowFile));
                    return ExitCode.FailedToLoadWorkflowConfigurationFile;
                }
                try
                {
                    WorkflowConfigurator.ConfigureStorageByWorkflowConfigurationFile(_storage, interpreter.WorkflowFile);
                    // The validator is chosen by the protocol stored in ConnectionSettings, so the
                    // same file can pass for one protocol and fail for another.
                    WorkflowFileValidatorStrategy.GetWorkflowFileValidator(_storage.CommunicationType).
                        ValidateWorkflowFileForProtocol(_storage.WorkflowConfiguration);
                }
                catch (WorkflowConfiguratorException e)
                {
                    _log.Error(e.Message);
                    return ExitCode.WorkflowConfigurationFileInvalid;
                }
                if (!_storage.WorkflowConfiguration.IsValid)
                {
                    _log.Error(_storage.WorkflowConfiguration.ErrorMessage);
                    return ExitCode.WorkflowConfigurationFileInvalid;
                }
            }
            return ExitCode.Success;
        }

        /// <summary>
        /// A missing file and a configurator exception map to different exit codes, so callers can
        /// tell them apart.
        /// </summary>
        private static ExitCode SupportedDevices(ArgumentsInterpreter interpreter)
        {
            if (interpreter.SupportedDevicesFileProvided)
            {
                if (!File.Exists(interpreter.SupportedDevicesFile))
                {
                    _log.Error(String.Format(Strings.WrongSupportedDevicesFile, interpreter.SupportedDevicesFile));
                    return ExitCode.FailedToLoadSupportedDevicesFile;
                }
                try
                {
                    WorkflowConfigurator.ConfigureStorageBySupportedDevicesFile(_storage, interpreter.SupportedDevicesFile);
                }
                catch (WorkflowConfiguratorException e)
                {
                    _log.Error(e.Message);
                    return ExitCode.SupportedDevicesFileStructureOrCommTypeInvalid;
                }
            }
            return ExitCode.Success;
        }

        /// <summary>
        /// Skipped in identify-only mode. Otherwise a schedule file is accepted only when the
        /// selected protocol is DALI, and any other protocol prints help and returns
        /// WrongCLIArguments.
        /// </summary>
        private static ExitCode ScheduleFile(ArgumentsInterpreter interpreter)
        {
            if (_storage.IdentifyOnly)
            {
                _log.Info(String.Format(Strings.SkipScheduleConfigurations));
                return ExitCode.Success;
            }
            if (interpreter.ScheduleFileProvided)
            {
                if (interpreter.ProtocolSelected != CommType.DALI)
                {
                    _log.Error(Strings.ScheduleExecutionNotSupportedForProtocol);
                    PrintHelp();
                    return ExitCode.WrongCLIArguments;
                }
                try
                {
                    // ScheduleOut is passed through to the configurator together with the schedule
                    // file.
                    WorkflowConfigurator.ConfigureStorageBySchedulerFile(_storage, interpreter.ScheduleFile, interpreter.ScheduleOut);
                }
                catch (WorkflowConfiguratorException e)
                {
                    _log.Error(e.Message);
                    return ExitCode.FailedToConfigureWorkflowDueToWrongSchedulerData;
                }
            }
            return ExitCode.Success;
        }

        /// <summary>
        /// Data logging is configured only when a file location is given. The frequency and
        /// read-properties options have no effect without it.
        /// </summary>
        private static ExitCode DataLoggingSettings(ArgumentsInterpreter interpreter)
        {
            if (interpreter.DataLoggingFileLocationProvided)
            {
                try
                {
                    WorkflowConfigurator.ConfigureStorageByDataLoggingSettings(_storage, true, interpreter.DataLoggingFileLocation, interpreter.DataLoggingFileGenerationFrequency,
                        interpreter.DataLoggingReadDeviceProperties, false);
                }
                catch (WorkflowConfiguratorException e)
                {
                    _log.Error(e.Message);
                    return ExitCode.FailedToConfigureDataLogging;
                }
            }
            return ExitCode.Success;
        }

        /// <summary>
        /// An empty argument array is rejected before parsing. A failed parse logs the same
        /// NoCommandLineArguments message and help.
        /// </summary>
        private static ExitCode InterpretArguments(String[] args, ArgumentsInterpreter interpreter)
        {
            if (!args.Any())
            {
                _log.Error(Strings.NoCommandLineArguments);
                PrintHelp();
                return ExitCode.WrongCLIArguments;
            }

            var result = interpreter.InterpretArguments(args, _log);

            if (result)
            {
                return ExitCode.Success;
            }

            _log.Error(Strings.NoCommandLineArguments);
            PrintHelp();
            return ExitCode.WrongCLIArguments;
        }

        private static ExitCode TimeBombAndActivation()
        {
            // The license must be created before the privileges wrapper below reads its details.
            WorkflowLicenseFactory.CreateLicense();

            _privileges = new PrivilegesInterfaceWrapper();

            // Each key/value pair is appended as "Key: Value. ", so {A:1, B:2} becomes "A: 1. B:
            // 2. ", and an empty set gives an empty string.
            var licenseDetails = _privileges.GetDisplayableLicenseDetails().Aggregate(String.Empty, (currentString, keyValuePair) => currentString + String.Format("{0}: {1}. ", keyValuePair.Key, keyValuePair.Value));
            _log.Info(licenseDetails);

            var privileges = _privileges.GetDisplayablePrivileges().Aggregate(String.Empty, (currentString, keyValuePair) => currentString + String.Format("{0}: {1}. ", keyValuePair.Key, keyValuePair.Value));
            _log.Info($"Privileges: {privileges}");

            // The backdoor code text is logged only when it is non-empty.
            if (!String.IsNullOrEmpty(_privileges.GetDisplayableBackdoorCode()))
            {
                _log.Info($"Additional privileges: {_privileges.GetDisplayableBackdoorCode()}");
            }

            // With the time bomb on, an installation still inside the trial period must also pass
            // the activation check, and then the trial end date is logged. An expired trial logs
            // Fatal and returns WrongCLIArguments. With the time bomb off, only activation is
            // checked.
            if (AssemblyInfo.GetTimeBomb())
            {
                if (AssemblyInfo.WithinTrialPeriod())
                {
                    if (!RunAfterActivation())
                    {
                        return ExitCode.NotActivated;
                    }
                    _log.Info(String.Format(Strings.TrialPeriodWarning, AssemblyInfo.EndOfTrialPeriod().ToString(CultureInfo.InvariantCulture)));
                    return ExitCode.Success;
                }
                _log.Fatal(String.Format(Strings.TrialPeriodExpired, AssemblyInfo.EndOfTrialPeriod().ToString(CultureInfo.InvariantCulture)));
                return ExitCode.WrongCLIArguments;
            }
            if (!RunAfterActivation())
            {
                return ExitCode.NotActivated;
            }
            return ExitCode.Success;
        }

        /// <summary>
        /// Stores the interpreter's identify-only flag. It is called only when device
        /// identification was asked for, and it always returns Success.
        /// </summary>
        private static ExitCode DeviceInfo(ArgumentsInterpreter interpreter)
        {
            _storage.IdentifyOnly = interpreter.GetIdentifyOnlyDevice;
            return ExitCode.Success;
        }

        /// <summary>
        /// Ports are found for the selected protocol even when no protocol option was given. The
        /// protocol validity and multiple-interface checks run only when a protocol was explicitly
        /// given.
        /// </summary>
        private static ExitCode ConnectionSettings(ArgumentsInterpreter interpreter)
        {
            var availableProtocols = GetIdsOfAvailableProtocols(interpreter.ProtocolSelected);

            if (interpreter.ProtocolProvided)
            {
                if (!interpreter.CorrectProtocolProvided)
                {
                    _log.Error(Strings.InvalidProtocolSpecified);
                    PrintHelp();
                    return ExitCode.WrongProtocol;
                }

                // For example, ports {"COM3": "A", "COM4": "A"} with a protocol given but no port
                // return MultipleInterfacesConnectedForProtocol.
                if (availableProtocols.Count > 1 && !interpreter.CommunicationInterfacePortProvided)
                {
                    _log.Error(Strings.MultipleInterfacesConnectedForProtocol);
                    PrintHelp();
                    return ExitCode.MultipleInterfacesConnectedForProtocol;
                }
            }
            _storage.CommunicationType = interpreter.ProtocolSelected;
            if (interpreter.CommunicationInterfacePortProvided)
            {
                // Port names are matched ignoring case. SelectedPort keeps the user's spelling,
                // and SelectedInterface is the dictionary value for the matching key.
                if (!availableProtocols.Any(x => string.Equals(x.Key, interpreter.CommunicationInterfacePort, StringComparison.OrdinalIgnoreCase)))
                {
                    _log.Error(Strings.SpecifiedInterfaceNotConnected);
                    PrintHelp();
                    return ExitCode.InterfaceNotConnected;
                }
                _storage.SelectedInterface = availableProtocols.First(x => string.Equals(x.Key, interpreter.CommunicationInterfacePort, StringComparison.OrdinalIgnoreCase)).Value;
                _storage.SelectedPort = interpreter.CommunicationInterfacePort;
            }
            else
            {
                // Without a port option, a sole discovered port is chosen automatically. With zero
                // ports, or several when no protocol was given, SelectedInterface and SelectedPort
                // are left unchanged.
                if (availableProtocols != null && availableProtocols.Count() == 1)
                {
                    _storage.SelectedInterface = availableProtocols.First().Value;
                    _storage.SelectedPort = availableProtocols.First().Key;
                }
            }
            return ExitCode.Success;
        }

        /// <summary>
        /// Port names go to the console, one per line, rather than to the log. When none are found,
        /// a log message names DALI or, for any other protocol, SimpleSet.
        /// </summary>
        private static ExitCode ShowAvailableInterfaces(ArgumentsInterpreter interpreter)
        {
            if (!interpreter.CorrectGetAvailableCommunicationInterfacesPortsProtocolProvided)
            {
                _log.Error(Strings.InvalidProtocolSpecified);
                PrintHelp();
                return ExitCode.WrongProtocol;
            }
            var availableProtocols = GetIdsOfAvailableProtocols(interpreter.GetAvailableCommunicationInterfacePortsProtocolSelected);
            if (availableProtocols.Any())
            {
                foreach (var keyValuePair in availableProtocols)
                {
                    Console.WriteLine(keyValuePair.Key);
                }
            }
            else
            {
                if (interpreter.GetAvailableCommunicationInterfacePortsProtocolSelected == CommType.DALI)
                {
                    _log.Info(Strings.NoDaliInterfaceConnected);
                }
                else
                {
                    _log.Info(Strings.NoSimpleSetInterfaceConnected);
                }
            }
            return ExitCode.Success;
        }

        /// <summary>
        /// Reports a missing printer executable as PrinterModuleProblem.
        /// </summary>
        private static ExitCode ValidateAssemblyReferences()
        {
            bool multiOnePrinterExecutableExist = LabelPrinters.ValidateMultiOnePrinterExecutableExistence();
            if (!multiOnePrinterExecutableExist)
            {
                _log.Error(Strings.PrinterModuleNotFound);
                return ExitCode.PrinterModuleProblem;
            }
            return ExitCode.Success;
        }

        /// <summary>
        /// An invalid printer type prints help and returns PrinterProblem. Otherwise the names are
        /// listed and the method returns Success, even when the list is empty.
        /// </summary>
        private static ExitCode ShowAvailablePrinters(ArgumentsInterpreter interpreter)
        {
            if (!interpreter.CorrectGetAvailablePrintersTypeProvided)
            {
                _log.Error(Strings.InvalidPrinterTypeSpecified);
                PrintHelp();
                return ExitCode.PrinterProblem;
            }
            ShowNames(LabelPrinters.GetAvailablePrinters(), Strings.PrintingNoAvailablePrinter);
            return ExitCode.Success;
        }

        /// <summary>
        /// Follows the same pattern as ShowAvailablePrinters, but for label names and the
        /// label-type check.
        /// </summary>
        private static ExitCode ShowAvailableLabels(ArgumentsInterpreter interpreter)
        {
            if (!interpreter.CorrectGetAvailableLabelsTypeProvided)
            {
                _log.Error(Strings.InvalidLabelTypeSpecified);
                PrintHelp();
                return ExitCode.PrinterProblem;
            }
            ShowNames(LabelPrinters.GetAvailableLabels(), Strings.PrintingNoAvailableLabel);
            return ExitCode.Success;
        }

        /// <summary>
        /// Names go to standard output. An empty list writes nothing there and logs the
        /// noneAvailable message instead.
        /// </summary>
        private static void ShowNames(IList<string> names, string noneAvailable)
        {
            foreach (var name in names)
            {
                Console.WriteLine(name);
            }
            if (!names.Any())
            {
                _log.Info(noneAvailable);
            }
        }

        /// <summary>
        /// Builds a map from port or device name to the name of the interface it belongs to.
        /// Protocols other than DALI and NFC give an empty map. Dictionary.Add throws on a
        /// duplicate name. Each communication module is disposed by its using block once its
        /// settings have been read.
        /// </summary>
        private static Dictionary<string, string> GetIdsOfAvailableProtocols(CommType communicationType)
        {
            Dictionary<string, string> returnDictionary = new Dictionary<string, string>();
            switch (communicationType)
            {
                case CommType.DALI:
                    using (var comm = DaliCommunicationFactory.CreateDaliCommHandler())
                    {
                        CommunicationSetting settings = comm.Settings;
                        // The nested indexing expects at least one group, value and item at each
                        // level. An empty innermost Items array leaves the map empty.
                        if (settings.Groups[0].Values[0].Items[0].Items[0].Items.Length != 0)
                        {
                            foreach (ItemValue item in settings.Groups[0].Values[0].Items[0].Items[0].Items)
                            {
                                // Every entry found has the same value, the name of the first
                                // item. For example, items "P1" and "P2" under "I" give {"P1":
                                // "I", "P2": "I"}.
                                returnDictionary.Add(item.Name, settings.Groups[0].Values[0].Items[0].Name);
                            }
                        }
                    }
                    break;
                case CommType.NFC:
                    using (var comm = NfcCommunicationFactory.CreateNfcCommunicationModule(true))
                    {
                        CommunicationSetting settings = comm.Settings;
                        // Top-level items are interfaces. The SimpleSet interface becomes one
                        // entry that maps to itself. Any other item adds each child of its first
                        // sub-item, so "R" with children "P1" and "P2" gives {"P1": "R", "P2":
                        // "R"}.
                        foreach (ItemValue item in settings.Groups[0].Values[0].Items)
                        {
                            if (item.Name == SIMPLESET_INTERFACE)
                            {
                                returnDictionary.Add(item.Name, item.Name);
                            }
                            else
                            {
                                foreach (ItemValue itemValue in item.Items[0].Items)
                                {
                                    returnDictionary.Add(itemValue.Name, item.Name);
                                }
                            }
                        }
                    }
                    break;
            }

            return returnDictionary;
        }

        /// <summary>
        /// Both conditions must hold. Only a Failed genuineness result is rejected, so any other
        /// result lets the run continue.
        /// </summary>
        private static bool RunAfterActivation()
        {
            if (!_privileges.IsActivated)
            {
                _log.Fatal(Strings.NotActivatedUseGUI);
                return false;
            }
            if (_privileges.IsLicenseGenuine(false) == LicenseGenuineResult.Failed)
            {
                _log.Fatal(Strings.KeyInvalidError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Catches the exception that is thrown from a non-main thread and writes it to the log.
        /// </summary>
        /// <param name="sender">The sender who has sent the exception.</param>
        /// <param name="e">The args that contain the exception</param>
        private static void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The cast expects the thrown object to be an Exception.
            Exception exception = (Exception)e.ExceptionObject;

            _log.Fatal("Message: " + exception.Message);
            _log.Fatal("Data: " + exception.Data);
            _log.Fatal("Stack trace: " + exception.StackTrace);
            // _executor is still null if the failure happens before it is created, and the trace
            // then appears empty.
            _log.Fatal("Activity trace: " + _executor?.ActivityTrace);

            // Exits with -1, which is separate from the ExitCode values returned by the
            // configuration steps.
            Environment.Exit(-1);
        }

        /// <summary>
        /// The logger is picked by the event's type, with any other type going to the verbose
        /// logger. Only Info and Error levels are written, and any other level is dropped.
        /// </summary>
        private static void LoggableEventHandler(object sender, LoggableEventArgs e)
        {
            ILogging loggerToUse;
            switch (e.LogType)
            {
                case LoggableEventArgs.Type.Always:
                    loggerToUse = _logAlways;
                    break;
                case LoggableEventArgs.Type.FileOnly:
                    loggerToUse = _logFile;
                    break;
                default:
                    loggerToUse = _log;
                    break;
            }

            switch (e.Level)
            {
                case LoggableEventArgs.Levels.Info:
                    loggerToUse.Info(e.Message);
                    break;
                case LoggableEventArgs.Levels.Error:
                    loggerToUse.Error(e.Message);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Pulsing _waitObject wakes Main from Wait so that it can return the final exit code.
        /// </summary>
        private static void DoneHandler(object sender, ExecutorDoneEventArgs eventArgs)
        {
            _log.Info(Strings.StateMachineExecutionEnd);

            Pulse(_waitObject);
        }

        private static void PrintHelp()
        {
            _log.Info(Strings.Help);
        }

        #region ThreadUtilities

        /// <summary>
        /// Monitor.Pulse needs the caller to own the lock, hence Enter and Exit around it. If no
        /// thread is waiting, the pulse is lost.
        /// </summary>
        private static void Pulse(Object o)
        {
            Monitor.Enter(o);
            Monitor.Pulse(o);
            Monitor.Exit(o);
        }

        /// <summary>
        /// Monitor.Wait releases the lock fully, including Main's outer lock, and takes it back
        /// after a pulse. There is no timeout, so Main blocks until Done is raised.
        /// </summary>
        private static void Wait(Object o)
        {
            Monitor.Enter(o);
            Monitor.Wait(o);
            Monitor.Exit(o);
        }

        #endregion
    }
}
