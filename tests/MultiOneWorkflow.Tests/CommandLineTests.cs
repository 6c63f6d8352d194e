/*
 * Tests the command line at two depths. CommandLineTests runs the built program through Cli.Run
 * and checks its exit code, console output and log file. ArgumentRulesTests calls
 * ArgumentCombinationAnalyzer and ArgumentsInterpreter directly and checks what they parse and
 * warn. Without activation, the tests expect any run that passes the argument checks to end at the
 * licence check with ExitCode.NotActivated.
 */
using System.Linq;
using CommLayerInterface;
using MultiOneWorkflow.CommandLineArguments;
using MultiOneWorkflowCore;
using Xunit;

namespace MultiOneWorkflow.Tests
{
    /// <summary>The built program, from the command line, up to the licence check.</summary>
    public class CommandLineTests
    {
        /// <summary>
        /// Each case is a bad command line that must give WrongCLIArguments, print its error with
        /// an [ERROR] prefix, and still print the help, which is detected by its /dlf line.
        /// </summary>
        [Theory]
        [InlineData(new string[0], "The command line arguments are missing")]
        [InlineData(new[] { "/f" }, "The command line arguments are missing")]
        [InlineData(new[] { "/x", "1" }, "Unknown flag on the command line: '/x'")]
        [InlineData(new[] { "/f", "a", "/f", "b" }, "The argument for FeatureFile is given more than once")]
        [InlineData(new[] { "/v", "loud" }, "Unknown verbosity level: 'loud'")]
        [InlineData(new[] { "/c", "maybe" }, "Invalid value on the command line: 'maybe'")]
        [InlineData(new[] { "/dlf", "hourly" }, "Unknown data logging file frequency: 'hourly'")]
        public void WrongArgumentsShowTheErrorAndTheHelp(string[] args, string error)
        {
            var (exitCode, output, _) = Cli.Run(args);

            Assert.Equal((int)ExitCode.WrongCLIArguments, exitCode);
            Assert.Contains("[ERROR] " + error, output);
            Assert.Contains("/dlf device|day|week|month", output);
        }

        [Fact]
        public void CombinationsNotRecommendedAreWarnedAndTheRunGoesOn()
        {
            // Warnings do not stop the run; it goes on to the licence check.
            var (exitCode, output, _) = Cli.Run("/il", "d", "/p", "d", "/f", "a.xml");

            // /il is warned once against each of /p and /f.
            Assert.Contains("[WARNING] Using /il together with /p is not recommended.", output);
            Assert.Contains("[WARNING] Using /il together with /f is not recommended.", output);
            Assert.Equal((int)ExitCode.NotActivated, exitCode);
        }

        [Fact]
        public void ValidArgumentsEndAtTheLicenceCheck()
        {
            // A valid command line logs the licence and privileges lines, then a fatal line,
            // before exiting.
            var (exitCode, output, _) = Cli.Run("/p", "d", "/f", "a.xml");

            Assert.Contains("[INFO] License: MultiOne Workflow. Activated: No.", output);
            Assert.Contains("[INFO] Privileges: ", output);
            Assert.Contains("[FATAL] This product is not activated.", output);
            Assert.Equal((int)ExitCode.NotActivated, exitCode);
        }

        [Fact]
        public void EveryLineGoesToTheLogFileAndVerbosityFiltersTheConsole()
        {
            // "/v error" must hide Info lines on the console but keep Fatal ones. The log file
            // gets every line under two logger names, including the echoed arguments.
            var (_, output, logFile) = Cli.Run("/v", "error", "/i", "d", "/f", "a.xml");

            Assert.DoesNotContain("[INFO]", output);
            Assert.Contains("[FATAL] This product is not activated.", output);
            Assert.Contains("MultiOne Workflow CLI log to file: [INFO] /v error /i d /f a.xml", logFile);
            Assert.Contains("MultiOne Workflow CLI log Verbose: [FATAL] This product is not activated.", logFile);
        }
    }

    /// <summary>The argument rules that the command line rests on.</summary>
    public class ArgumentRulesTests
    {
        [Fact]
        public void EachNotRecommendedPairIsWarnedOnceAndInterfaceIsKnown()
        {
            var analyzer = new ArgumentCombinationAnalyzer(new CommandLineArgumentsFactory());

            // /il pairs with both /i and /f, in argument order, and /v info adds no pair.
            var pairs = analyzer.CombinationsNotRecommended(new[] { "/il", "d", "/i", "d", "/f", "a.xml", "/v", "info" });

            Assert.Equal(new[] { "/il /i", "/il /f" }, pairs.Select(pair => pair.Key.Flag + " " + pair.Value.Flag));
        }

        [Fact]
        public void FlagsAndValuesAreReadInLowerCaseAndInterfaceIsTheProtocol()
        {
            var log = new RecordingLog();
            var interpreter = new ArgumentsInterpreter();

            // Flags and values are read in lower case, so "/I S" selects NFC and "COM5" is stored
            // as "com5".
            Assert.True(interpreter.InterpretArguments(new[] { "/I", "S", "/ID", "COM5", "/F", "A.XML" }, log));

            Assert.Equal(CommType.NFC, interpreter.ProtocolSelected);
            Assert.True(interpreter.CorrectProtocolProvided);
            Assert.Equal("com5", interpreter.CommunicationInterfacePort);
            Assert.Equal("a.xml", interpreter.FeatureFile);
        }

        [Fact]
        public void ValuesThatAreNotValidAreLeftUnset()
        {
            var interpreter = new ArgumentsInterpreter();

            // Interpretation still succeeds: each invalid value is just left unset, except that
            // "/pr zebra" marks the printer or label as incorrect.
            Assert.True(interpreter.InterpretArguments(new[] { "/p", "x", "/addr", "300", "/lbl", "some", "/pr", "zebra" }, new RecordingLog()));

            Assert.Equal(CommType.Undefined, interpreter.ProtocolSelected);
            Assert.False(interpreter.CorrectProtocolProvided);
            Assert.False(interpreter.CommunicationAddressProvided);
            Assert.False(interpreter.CorrectGetAvailableLabelsTypeProvided);
            Assert.True(interpreter.IncorrectPrinterOrLabelProvided);
        }

        [Fact]
        public void ASettingWithoutItsMainArgumentIsWarned()
        {
            var log = new RecordingLog();

            // Each setting given without its main argument is warned once, in argument order, and
            // interpretation still returns true.
            Assert.True(new ArgumentsInterpreter().InterpretArguments(new[] { "/lu", "true", "/dlf", "day", "/dldp", "true" }, log));

            Assert.Equal(new[]
            {
                "WARNING IncludeUniqueIdOfDeviceInLabelData is given without GenerateAndExportLabelData; it has no effect.",
                "WARNING DataLoggingFileGenerationFrequency is given without DataLoggingFileLocation; it has no effect.",
                "WARNING DataLoggingReadDeviceProperties is given without DataLoggingFileLocation; it has no effect."
            }, log.Lines);
        }
    }
}
