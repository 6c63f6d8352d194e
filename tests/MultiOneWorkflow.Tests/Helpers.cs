/*
 * Lets tests drive Program's private static steps directly. ProgramSteps sets the connection
 * variables and uses reflection to point Program's static loggers and storage at recording loggers
 * and a fresh storage. It then interprets the arguments and invokes steps by name, with
 * Console.Out captured in a StringWriter. TempFolder gives a test its own files, and Cli runs the
 * built program as a separate process. Program's fields and the environment variables are shared
 * by the whole process, so parallel test runs are turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Activities;
using Logging;
using MultiOneWorkflow;
using MultiOneWorkflowCore;
using MultiOneWorkflowCore.Factories;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MultiOneWorkflow.Tests
{
    /// <summary>A logger that keeps its lines as "LEVEL message".</summary>
    internal sealed class RecordingLog : ILogging
    {
        public readonly List<string> Lines = new List<string>();

        public void Info(string message) => Lines.Add("INFO " + message);
        public void Warning(string message) => Lines.Add("WARNING " + message);
        public void Error(string message) => Lines.Add("ERROR " + message);
        public void Fatal(string message) => Lines.Add("FATAL " + message);
        /// <summary>
        /// Throws NotSupportedException, so any step that sets the verbosity fails the test that
        /// reaches it.
        /// </summary>
        public void SetVerbosity(Verbosity verbosity) => throw new NotSupportedException();

        public bool Has(string line) => Lines.Contains(line);
    }

    /// <summary>Program's private steps, called by reflection in the order Main calls them, behind the licence check.</summary>
    internal sealed class ProgramSteps
    {
        /// <summary>
        /// Cleared on every construction, so one test's ports, printers or labels never reach the
        /// next.
        /// </summary>
        private static readonly string[] Variables = { "MULTIONE_DALI_PORTS", "MULTIONE_NFC_INTERFACES", "MULTIONE_PRINTERS", "MULTIONE_LABELS" };

        public readonly RecordingLog Log = new RecordingLog(), Always = new RecordingLog(), File = new RecordingLog();
        public readonly ArgumentsInterpreter Interpreter = new ArgumentsInterpreter();
        public readonly StringWriter Output = new StringWriter();
        public readonly WorkflowStorage Storage = new CliStorageFactory().GetWorkflowStorage();

        /// <param name="environment">The stand-ins' variables, as NAME=VALUE; the others are unset.</param>
        public ProgramSteps(string[] args, params string[] environment)
        {
            foreach (var variable in Variables)
            {
                Environment.SetEnvironmentVariable(variable, null);
            }
            foreach (var setting in environment)
            {
                // Splits at the first '=' only: "MULTIONE_NFC_INTERFACES=LCN9600;NFC01=COM5" gives
                // the name and "LCN9600;NFC01=COM5"; a setting without '=' has no parts[1] and
                // throws IndexOutOfRangeException.
                var parts = setting.Split('=', 2);
                Environment.SetEnvironmentVariable(parts[0], parts[1]);
            }
            // Program's static fields now point at this instance's loggers and storage, so later
            // steps write where the test can read them; the instance created last wins.
            Set("_log", Log);
            Set("_logAlways", Always);
            Set("_logFile", File);
            Set("_storage", Storage);
            // Arguments that the interpreter refuses fail the test here, before any step runs;
            // lines logged while interpreting land in Log ahead of the steps' lines.
            Assert.True(Interpreter.InterpretArguments(args, Log));
        }

        public ExitCode Run(string step) => (ExitCode)Call(step, Interpreter);

        /// <summary>Runs the steps that Main runs after the connection, then the executor as Main does.</summary>
        public ExitCode RunToEnd()
        {
            // Steps run in this order, and the first code other than Success is returned, so the
            // steps after it do not run.
            foreach (var step in new[] { "FeatureFile", "LabelDataFile", "WorkflowConfigurationFile", "CityTouchSettings", "SupportedDevices",
                "ScheduleFile", "DataLoggingSettings", "LabelDataPrinting" })
            {
                var code = Run(step);
                if (code != ExitCode.Success)
                {
                    return code;
                }
            }
            Call("WorkflowSettings", Interpreter);
            var executor = new CliExecutorFactory().GetExecutor(Storage, false);
            // Program's static _executor is set to this executor before Start, and Program's own
            // static handlers receive its events.
            Set("_executor", executor);
            executor.Done += Handler<ExecutorDoneEventArgs>("DoneHandler");
            executor.LoggableEvent += Handler<LoggableEventArgs>("LoggableEventHandler");
            var waitObject = typeof(Program).GetField("_waitObject", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Start runs inside the lock on Program's wait object, and Monitor.Wait releases that
            // lock while waiting, so code that must lock the same object to pulse it can only do
            // so once the wait has begun; if no pulse comes within 10 seconds, the assertion
            // fails.
            lock (waitObject)
            {
                executor.Start();
                Assert.True(Monitor.Wait(waitObject, TimeSpan.FromSeconds(10)), "Done was not raised");
            }
            return Storage.LastExitCode;
        }

        private static EventHandler<T> Handler<T>(string name) => (EventHandler<T>)Delegate.CreateDelegate(typeof(EventHandler<T>),
            typeof(Program).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static));

        public object Call(string name, params object[] args)
        {
            // Console.Out is swapped for Output and restored in finally, even when the invoked
            // step throws; Output keeps accumulating across calls on the same instance.
            var previous = Console.Out;
            Console.SetOut(Output);
            try
            {
                return typeof(Program).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
            }
            finally
            {
                Console.SetOut(previous);
            }
        }

        private static void Set(string field, object value) =>
            typeof(Program).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    /// <summary>A folder of its own (its path lower case, as the interpreter reads it) for a test's files.</summary>
    internal sealed class TempFolder : IDisposable
    {
        /// <summary>
        /// Guid format "n" gives 32 lower-case hex digits with no hyphens, so each instance gets
        /// its own folder name.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mowtest" + Guid.NewGuid().ToString("n"));

        public TempFolder() => Directory.CreateDirectory(Path);

        public string Write(string name, string content)
        {
            var file = System.IO.Path.Combine(Path, name);
            System.IO.File.WriteAllText(file, content);
            return file;
        }

        public void Dispose() => Directory.Delete(Path, true);
    }

    /// <summary>The built program, run as a user runs it.</summary>
    internal static class Cli
    {
        public static (int ExitCode, string Output, string LogFile) Run(params string[] args)
        {
            using (var home = new TempFolder())
            {
                var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
                start.ArgumentList.Add(System.IO.Path.Combine(AppContext.BaseDirectory, "MultiOneWorkflow.dll"));
                foreach (var arg in args)
                {
                    start.ArgumentList.Add(arg);
                }
                // XDG_CONFIG_HOME points at a fresh temporary folder, and the log file is then
                // looked up below that folder.
                start.Environment["XDG_CONFIG_HOME"] = home.Path;
                using (var process = Process.Start(start))
                {
                    var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    // Single throws unless exactly one MultiOneWorkflow.log exists anywhere below
                    // the folder.
                    var log = Directory.GetFiles(home.Path, "MultiOneWorkflow.log", SearchOption.AllDirectories).Single();
                    return (process.ExitCode, output, System.IO.File.ReadAllText(log));
                }
            }
        }
    }
}
