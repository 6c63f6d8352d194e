// Stand-in for the workflow engine that programs the drivers: it runs, one activity each, the parts of the storage that
// Program filled and reports each through LoggableEvent; where the storage lacks what a step needs it stops with that
// error's exit code. It talks to no device and writes no file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Activities;
using MultiOneWorkflowCore;

namespace ActivitiesExecutor
{
    public class WorkflowExecutor
    {
        private readonly WorkflowStorage _storage;
        private readonly bool _runOnCallingThread;
        private readonly List<string> _activities = new List<string>();

        public WorkflowExecutor(WorkflowStorage storage, bool runOnCallingThread)
        {
            _storage = storage;
            _runOnCallingThread = runOnCallingThread;
        }

        public event EventHandler<ExecutorDoneEventArgs> Done;

        public event EventHandler<LoggableEventArgs> LoggableEvent;

        /// <summary>The names of the activities run so far, in order.</summary>
        public string ActivityTrace => String.Join(" > ", _activities);

        public void Start()
        {
            if (_runOnCallingThread)
            {
                Run();
            }
            else
            {
                new Thread(Run) { Name = nameof(WorkflowExecutor) }.Start();
            }
        }

        private void Run()
        {
            _storage.LastExitCode = RunActivities();
            Done?.Invoke(this, new ExecutorDoneEventArgs(_storage.LastExitCode));
        }

        private ExitCode RunActivities()
        {
            if (_storage.SelectedInterface == null)
            {
                Report("Connect", "No interface is selected.", LoggableEventArgs.Levels.Error);
                return ExitCode.InterfaceNotConnected;
            }
            var address = _storage.CommunicationAddress.HasValue ? $", address {_storage.CommunicationAddress}" : String.Empty;
            Report("Connect", $"{_storage.CommunicationType} interface {_storage.SelectedInterface} on port {_storage.SelectedPort}{address}.");

            if (_storage.IdentifyOnly)
            {
                Report("Identify", "Identifying the connected devices.");
            }
            else if (_storage.Schedule.Any())
            {
                var logType = _storage.ScheduleOut ? LoggableEventArgs.Type.Always : LoggableEventArgs.Type.Verbose;
                for (var i = 0; i < _storage.Schedule.Count; i++)
                {
                    Report("Schedule", $"Schedule entry {i + 1} of {_storage.Schedule.Count}: {_storage.Schedule[i]}", logType: logType);
                }
            }
            else if (!File.Exists(_storage.FileLocation))
            {
                Report("Configure", $"The feature file cannot be found: {_storage.FileLocation}", LoggableEventArgs.Levels.Error);
                return ExitCode.FailedToLoadFeatureFile;
            }
            else
            {
                Report("Configure", $"Configuring with the feature file {_storage.FileLocation}.");
            }

            var configuration = _storage.WorkflowConfiguration;
            Report("WorkflowSettings", $"Workflow settings from {_storage.WorkflowConfigurationFileLocation ?? "the defaults"}: " +
                $"write and verify {configuration.WriteAndVerify}, ignore warnings {configuration.IgnoreWarnings}.", logType: LoggableEventArgs.Type.FileOnly);
            if (_storage.SupportedDevices.Any())
            {
                Report("SupportedDevices", $"Supported devices: {String.Join(", ", _storage.SupportedDevices)}.");
            }
            if (_storage.GenerateLabelData)
            {
                Report("LabelData", $"Label data to {_storage.LabelDataLocation}, unique id {_storage.IncludeUniqueIdOfDeviceInLabelData}, overwrite {_storage.OverwriteLabelData}.");
            }
            if (_storage.PrintLabels)
            {
                Report("Printing", $"Label {_storage.SelectedLabel} on printer {_storage.SelectedPrinter}.");
            }
            if (_storage.DataLogging)
            {
                Report("DataLogging", $"Data logging to {_storage.DataLoggingFileLocation}, a file per {_storage.DataLoggingFileGenerationFrequency}, " +
                    $"device properties {_storage.DataLoggingReadDeviceProperties}, overwrite {_storage.OverwriteDataLogging}.");
            }
            if (_storage.CityTouchClientSerializedViewmodelsLocation != null)
            {
                Report("CityTouch", $"CityTouch view models to {_storage.CityTouchClientSerializedViewmodelsLocation}.");
            }
            return ExitCode.Success;
        }

        private void Report(string activity, string message, LoggableEventArgs.Levels level = LoggableEventArgs.Levels.Info,
            LoggableEventArgs.Type logType = LoggableEventArgs.Type.Verbose)
        {
            _activities.Add(activity);
            LoggableEvent?.Invoke(this, new LoggableEventArgs(message, level, logType));
        }
    }
}
