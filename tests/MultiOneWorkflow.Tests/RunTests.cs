/*
 * Runs Program's steps, after a successful connection, through to the executor, and checks the
 * final exit code and which logger received which lines. A separate class checks how a verbose
 * logger and an always-on logger filter their lines and roll over their file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Logging;
using MultiOneWorkflowCore;
using Xunit;

namespace MultiOneWorkflow.Tests
{
    /// <summary>The run, with the executor started and its events routed as Main does.</summary>
    public class RunTests
    {
        /// <summary>
        /// Sets only the DALI ports variable and fails the test unless the connection step
        /// succeeds; with an empty list it still succeeds, and the run fails later with
        /// InterfaceNotConnected.
        /// </summary>
        private static ProgramSteps Connected(string ports, params string[] args)
        {
            var steps = new ProgramSteps(args, "MULTIONE_DALI_PORTS=" + ports);
            Assert.Equal(ExitCode.Success, steps.Run("ConnectionSettings"));
            return steps;
        }

        [Fact]
        public void TheFeatureFileRunsAndEachActivityIsLogged()
        {
            using (var folder = new TempFolder())
            {
                var features = folder.Write("features.xml", "<Features />");
                var steps = Connected("COM3", "/p", "d", "/f", features, "/addr", "7");

                Assert.Equal(ExitCode.Success, steps.RunToEnd());

                // The /addr value 7 shows in the connection line written during the run.
                Assert.True(steps.Log.Has("INFO DALI interface DALI USB on port COM3, address 7."));
                Assert.True(steps.Log.Has($"INFO Configuring with the feature file {features}."));
                // Index ^1 is the last line, so the finish message must come after every other
                // logged line.
                Assert.Equal("INFO MultiOne workflow sequence finished.", steps.Log.Lines[^1]);
                // Only the workflow-settings line reaches the file logger; with no /w, the
                // settings come from the defaults.
                Assert.Equal(new[] { "INFO Workflow settings from the defaults: write and verify True, ignore warnings False." }, steps.File.Lines);
            }
        }

        [Fact]
        public void TheScheduleOutGoesToTheAlwaysLog()
        {
            using (var folder = new TempFolder())
            {
                var features = folder.Write("features.xml", "<Features />");
                var schedule = folder.Write("schedule.xml", "<Schedule><FeatureFile>features.xml</FeatureFile></Schedule>");
                var steps = Connected("COM3", "/p", "d", "/s", schedule, "/so", "true");

                Assert.Equal(ExitCode.Success, steps.RunToEnd());

                Assert.Equal(new[] { $"INFO Schedule entry 1 of 1: {features}" }, steps.Always.Lines);
            }
        }

        [Fact]
        public void WithoutAnInterfaceTheRunStops()
        {
            var steps = Connected("", "/p", "d", "/f", "features.xml");

            Assert.Equal(ExitCode.InterfaceNotConnected, steps.RunToEnd());
            Assert.True(steps.Log.Has("ERROR No interface is selected."));
        }

        [Fact]
        public void AMissingFeatureFileStopsTheRun()
        {
            var steps = Connected("COM3", "/p", "d", "/f", "/tmp/mowtestmissing.xml");

            Assert.Equal(ExitCode.FailedToLoadFeatureFile, steps.RunToEnd());
            Assert.True(steps.Log.Has("ERROR The feature file cannot be found: /tmp/mowtestmissing.xml"));
        }

        [Fact]
        public void NeitherFeatureNorScheduleFileIsRefused()
        {
            var steps = Connected("COM3", "/p", "d");

            Assert.Equal(ExitCode.WrongCLIArguments, steps.RunToEnd());
            // The test expects the refusal first and the usage text right after it, both in Log.
            Assert.Equal("ERROR Neither a feature file nor a schedule file is given. Application exits.", steps.Log.Lines[0]);
            Assert.StartsWith("INFO Usage: ", steps.Log.Lines[1]);
        }
    }

    /// <summary>The rules of the loggers that every job writes through.</summary>
    public class LoggingTests
    {
        [Fact]
        public void OnlyAVerboseLoggerIsFilteredAndTheFileRollsOver()
        {
            using (var folder = new TempFolder())
            {
                var path = Path.Combine(folder.Path, "log.txt");
                var targets = new List<Tuple<LogType, string>> { new Tuple<LogType, string>(LogType.RollingFile, path) };
                // verbose is created with the third argument true, and always with the fourth
                // argument true; both are then set to Error verbosity.
                var verbose = LoggerFactory.CreateLogger("verbose", targets, true);
                var always = LoggerFactory.CreateLogger("always", targets, false, true);
                verbose.SetVerbosity(Verbosity.Error);
                always.SetVerbosity(Verbosity.Error);

                // Info is below Error, and the test expects this line to be dropped by the verbose
                // logger.
                verbose.Info("hidden");
                // A line of 1024 * 1024 characters that the test expects to roll the file over,
                // moving older content to path + ".1"; reading that file throws if no rollover
                // happened.
                verbose.Error(new string('x', 1024 * 1024));
                always.Info("shown");

                Assert.DoesNotContain("hidden", File.ReadAllText(path + ".1"));
                // The always logger's Info line is written despite Error verbosity and must be the
                // last line of the current file, after the logger's name and a colon.
                Assert.EndsWith(" always: shown" + Environment.NewLine, File.ReadAllText(path));
            }
        }
    }
}
