/*
 * Checks the steps that load files and settings into storage. Each test writes any files it needs
 * into a TempFolder, connects through ProgramSteps with one DALI port, one NFC interface, two
 * printers and two labels, then runs one step by name. It checks the exit code and the log lines,
 * the printed text or the stored values. A missing file is made by naming a path in the test's
 * folder that was never written.
 */
using System.IO;
using MultiOneWorkflowCore;
using Xunit;

namespace MultiOneWorkflow.Tests
{
    /// <summary>Files and settings into the storage, through Program's steps.</summary>
    public class StorageTests
    {
        private const string OnePort = "MULTIONE_DALI_PORTS=COM3";

        private static ProgramSteps Connected(params string[] args)
        {
            // The connection step must succeed even where no /p is passed, as in the label,
            // printer and data-logging tests.
            var steps = new ProgramSteps(args, OnePort, "MULTIONE_NFC_INTERFACES=LCN9600", "MULTIONE_PRINTERS=Zebra1;Zebra2", "MULTIONE_LABELS=Small;Large");
            Assert.Equal(ExitCode.Success, steps.Run("ConnectionSettings"));
            return steps;
        }

        /// <summary>
        /// /c continue is paired with no IgnoreWarnings element and halt with IgnoreWarnings true,
        /// so the last assertion shows /c deciding the stored value: continue gives true, and halt
        /// gives false even though the file says true.
        /// </summary>
        [Theory]
        [InlineData("continue", "")]
        [InlineData("halt", "<IgnoreWarnings>true</IgnoreWarnings>")]
        public void TheWorkflowFileIsLoadedAndShown(string onWarnings, string ignoreWarnings)
        {
            using (var folder = new TempFolder())
            {
                var file = folder.Write("workflow.xml",
                    $"<WorkflowConfiguration>{ignoreWarnings}<WriteAndVerify>false</WriteAndVerify><DaliFactoryNew>true</DaliFactoryNew></WorkflowConfiguration>");
                var steps = Connected("/p", "d", "/w", file, "/c", onWarnings);

                Assert.Equal(ExitCode.Success, steps.Run("WorkflowConfigurationFile"));
                // WorkflowSettings is called directly and its result is not checked; it writes the
                // six lines expected next.
                steps.Call("WorkflowSettings", steps.Interpreter);

                // WriteAndVerify false and DaliFactoryNew true produce the second and last lines;
                // the other three settings are absent from the file.
                Assert.Equal(new[]
                {
                    $"INFO On recoverable errors: {onWarnings}.", "INFO Writing without verification.", "INFO Configuring multiple devices: disabled.",
                    "INFO Commission all: disabled.", "INFO Check of the device model: enabled.", "INFO DALI factory new: enabled."
                }, steps.Log.Lines);
                Assert.Equal(onWarnings == "continue", steps.Storage.WorkflowConfiguration.IgnoreWarnings);
            }
        }

        /// <summary>
        /// Cases in order: text that is not XML, an unknown setting, a known setting with an
        /// unknown value, DaliFactoryNew under SimpleSet, and, with null content, no file at all,
        /// which alone gives the load code instead of the invalid one.
        /// </summary>
        [Theory]
        [InlineData("d", "not xml", ExitCode.WorkflowConfigurationFileInvalid, "ERROR The workflow file cannot be read: ")]
        [InlineData("d", "<WorkflowConfiguration><Speed>fast</Speed></WorkflowConfiguration>", ExitCode.WorkflowConfigurationFileInvalid,
            "ERROR Unknown setting or value in the workflow file: 'Speed: fast'.")]
        [InlineData("d", "<WorkflowConfiguration><CommissionAll>maybe</CommissionAll></WorkflowConfiguration>", ExitCode.WorkflowConfigurationFileInvalid,
            "ERROR Unknown setting or value in the workflow file: 'CommissionAll: maybe'.")]
        [InlineData("s", "<WorkflowConfiguration><DaliFactoryNew>true</DaliFactoryNew></WorkflowConfiguration>", ExitCode.WorkflowConfigurationFileInvalid,
            "ERROR The setting 'DaliFactoryNew' must keep its default value for the selected protocol.")]
        [InlineData("d", null, ExitCode.FailedToLoadWorkflowConfigurationFile, "ERROR The workflow file cannot be found: ")]
        public void AWorkflowFileWithAMistakeIsRefused(string protocol, string content, ExitCode expected, string error)
        {
            using (var folder = new TempFolder())
            {
                // Null content writes nothing, so the path names a file that does not exist.
                var file = content == null ? Path.Combine(folder.Path, "missing.xml") : folder.Write("workflow.xml", content);
                var steps = Connected("/p", protocol, "/w", file);

                Assert.Equal(expected, steps.Run("WorkflowConfigurationFile"));
                // Only the start of the first line is compared, leaving out what follows the colon
                // in the read and not-found messages.
                Assert.StartsWith(error, steps.Log.Lines[0]);
            }
        }

        [Fact]
        public void TheSupportedDevicesAreLoaded()
        {
            using (var folder = new TempFolder())
            {
                // The CommType attribute matches the DALI protocol chosen with /p d.
                var file = folder.Write("devices.xml", "<SupportedDevices CommType=\"DALI\"><Device>A</Device><Device>B</Device></SupportedDevices>");
                var steps = Connected("/p", "d", "/d", file);

                Assert.Equal(ExitCode.Success, steps.Run("SupportedDevices"));
                // Device names are stored in file order.
                Assert.Equal(new[] { "A", "B" }, steps.Storage.SupportedDevices);
            }
        }

        /// <summary>
        /// Cases: a file for NFC while connected over DALI, a name listed twice that differs only
        /// in case (reported by its first spelling), a wrong root element, and no file at all.
        /// </summary>
        [Theory]
        [InlineData("<SupportedDevices CommType=\"NFC\"><Device>A</Device></SupportedDevices>", ExitCode.SupportedDevicesFileStructureOrCommTypeInvalid,
            "ERROR The supported devices file is for NFC, not for DALI: ")]
        [InlineData("<SupportedDevices CommType=\"DALI\"><Device>A</Device><Device>a</Device></SupportedDevices>",
            ExitCode.SupportedDevicesFileStructureOrCommTypeInvalid, "ERROR 'A' is listed more than once.")]
        [InlineData("<Devices />", ExitCode.SupportedDevicesFileStructureOrCommTypeInvalid, "ERROR The supported devices file cannot be read: ")]
        [InlineData(null, ExitCode.FailedToLoadSupportedDevicesFile, "ERROR The supported devices file cannot be found: ")]
        public void ASupportedDevicesFileWithAMistakeIsRefused(string content, ExitCode expected, string error)
        {
            using (var folder = new TempFolder())
            {
                var file = content == null ? Path.Combine(folder.Path, "missing.xml") : folder.Write("devices.xml", content);
                var steps = Connected("/p", "d", "/d", file);

                Assert.Equal(expected, steps.Run("SupportedDevices"));
                Assert.StartsWith(error, steps.Log.Lines[0]);
            }
        }

        [Fact]
        public void TheScheduleIsLoadedWithPathsRelativeToIt()
        {
            using (var folder = new TempFolder())
            {
                var first = folder.Write("first.xml", "<Features />");
                var second = folder.Write("second.xml", "<Features />");
                var schedule = folder.Write("schedule.xml", "<Schedule><FeatureFile>second.xml</FeatureFile><FeatureFile>first.xml</FeatureFile></Schedule>");
                var steps = Connected("/p", "d", "/s", schedule, "/so", "true");

                // FeatureFile runs first, as in Main's order, and succeeds with no /f given.
                Assert.Equal(ExitCode.Success, steps.Run("FeatureFile"));
                Assert.Equal(ExitCode.Success, steps.Run("ScheduleFile"));
                // Entries keep the schedule's order, not the alphabetical order of the names, and
                // each is resolved against the schedule's folder into a full path.
                Assert.Equal(new[] { second, first }, steps.Storage.Schedule);
                Assert.True(steps.Storage.ScheduleOut);
            }
        }

        [Fact]
        public void AScheduleIsForDaliOnly()
        {
            // schedule.xml is never written, yet the expected error is about the protocol, since
            // /p s selects SimpleSet.
            var steps = Connected("/p", "s", "/s", "schedule.xml");

            Assert.Equal(ExitCode.WrongCLIArguments, steps.Run("ScheduleFile"));
            Assert.True(steps.Log.Has("ERROR A schedule can only be run with the DALI protocol."));
        }

        [Fact]
        public void AScheduleNamingAMissingFeatureFileIsRefused()
        {
            using (var folder = new TempFolder())
            {
                var schedule = folder.Write("schedule.xml", "<Schedule><FeatureFile>missing.xml</FeatureFile></Schedule>");
                var steps = Connected("/p", "d", "/s", schedule);

                Assert.Equal(ExitCode.FailedToConfigureWorkflowDueToWrongSchedulerData, steps.Run("ScheduleFile"));
                // The missing name is reported after it has been resolved against the schedule's
                // folder.
                Assert.True(steps.Log.Has("ERROR The schedule names a file that cannot be found: " + Path.Combine(folder.Path, "missing.xml")));
            }
        }

        [Fact]
        public void LabelDataAndDataLoggingAreStored()
        {
            using (var folder = new TempFolder())
            {
                var labels = Path.Combine(folder.Path, "labels.csv");
                // labels.csv is never written and the step still succeeds; /dll turns DataLogging
                // on, /dlf week becomes DataLoggingFileGenerationFrequency.Week, and /lu and /dldp
                // true set the two include flags.
                var steps = Connected("/l", labels, "/lu", "true", "/dll", folder.Path, "/dlf", "week", "/dldp", "true");

                Assert.Equal(ExitCode.Success, steps.Run("LabelDataFile"));
                Assert.Equal(ExitCode.Success, steps.Run("DataLoggingSettings"));

                Assert.True(steps.Storage.GenerateLabelData);
                Assert.Equal(labels, steps.Storage.LabelDataLocation);
                Assert.True(steps.Storage.IncludeUniqueIdOfDeviceInLabelData);
                Assert.True(steps.Storage.DataLogging);
                Assert.Equal(folder.Path, steps.Storage.DataLoggingFileLocation);
                Assert.Equal(DataLoggingFileGenerationFrequency.Week, steps.Storage.DataLoggingFileGenerationFrequency);
                Assert.True(steps.Storage.DataLoggingReadDeviceProperties);
            }
        }

        [Theory]
        [InlineData("/l", "/tmp/mowtestmissing/labels.csv", "LabelDataFile", ExitCode.FailedToLoadLabelData)]
        [InlineData("/dll", "/tmp/mowtestmissing", "DataLoggingSettings", ExitCode.FailedToConfigureDataLogging)]
        public void AFolderThatDoesNotExistIsRefused(string flag, string location, string step, ExitCode expected)
        {
            // For /l, the reported folder is the file's folder; for /dll, it is the location
            // itself; both give the same line.
            var steps = Connected(flag, location);

            Assert.Equal(expected, steps.Run(step));
            Assert.True(steps.Log.Has("ERROR The folder does not exist: /tmp/mowtestmissing"));
        }

        [Fact]
        public void ThePrinterAndLabelAreStored()
        {
            // Both names match available ones and are stored lower case, with PrintLabels turned
            // on.
            var steps = Connected("/pr", "Zebra2", "/lb", "Large");

            Assert.Equal(ExitCode.Success, steps.Run("LabelDataPrinting"));
            Assert.True(steps.Storage.PrintLabels);
            Assert.Equal("zebra2", steps.Storage.SelectedPrinter);
            Assert.Equal("large", steps.Storage.SelectedLabel);
        }

        /// <summary>
        /// Cases: a printer with no /lb (the /v pair is another flag), a printer not listed, and a
        /// label not listed; each gives the same code and line and leaves PrintLabels false.
        /// </summary>
        [Theory]
        [InlineData("/pr", "Zebra1", "/v", "info")]
        [InlineData("/pr", "Brady", "/lb", "Small")]
        [InlineData("/pr", "Zebra1", "/lb", "Medium")]
        public void APrinterOrLabelThatIsMissingOrNotAvailableIsRefused(params string[] args)
        {
            var steps = Connected(args);

            Assert.Equal(ExitCode.PrinterProblem, steps.Run("LabelDataPrinting"));
            Assert.True(steps.Log.Has("ERROR The printer and label given do not form a valid combination: give both /pr and /lb, each one that is available."));
            Assert.False(steps.Storage.PrintLabels);
        }

        [Theory]
        [InlineData("/prl", "ShowAvailablePrinters", "Zebra1\nZebra2\n")]
        [InlineData("/lbl", "ShowAvailableLabels", "Small\nLarge\n")]
        public void ThePrintersAndLabelsAreListed(string flag, string step, string expected)
        {
            // The type "all" prints every name from the variable, one per line, in the variable's
            // order.
            var steps = Connected(flag, "all");

            Assert.Equal(ExitCode.Success, steps.Run(step));
            Assert.Equal(expected, steps.Output.ToString());
        }

        [Theory]
        [InlineData("/prl", "ShowAvailablePrinters", "INFO No printer is available.")]
        [InlineData("/lbl", "ShowAvailableLabels", "INFO No label is available.")]
        public void NoPrinterOrLabelIsSaid(string flag, string step, string line)
        {
            // Built without Connected, so no variable is set: nothing is available, a single INFO
            // line is logged and nothing is printed.
            var steps = new ProgramSteps(new[] { flag, "all" });

            Assert.Equal(ExitCode.Success, steps.Run(step));
            Assert.Equal(new[] { line }, steps.Log.Lines);
            Assert.Equal("", steps.Output.ToString());
        }

        [Theory]
        [InlineData("/prl", "ShowAvailablePrinters", "ERROR The printer type given is not valid.")]
        [InlineData("/lbl", "ShowAvailableLabels", "ERROR The label type given is not valid.")]
        public void AnUnknownPrinterOrLabelTypeIsRefused(string flag, string step, string error)
        {
            // "color" is not a known type; the error is the first log line and nothing is printed.
            var steps = Connected(flag, "color");

            Assert.Equal(ExitCode.PrinterProblem, steps.Run(step));
            Assert.Equal(error, steps.Log.Lines[0]);
            Assert.Equal("", steps.Output.ToString());
        }

        [Fact]
        public void TheCityTouchOutputAndAddressAreStored()
        {
            // The /ctc path is stored as given, and /addr 5 is stored as a byte.
            var steps = Connected("/ctc", "/tmp/viewmodels.json", "/addr", "5");

            Assert.Equal(ExitCode.Success, steps.Run("CityTouchSettings"));
            Assert.Equal("/tmp/viewmodels.json", steps.Storage.CityTouchClientSerializedViewmodelsLocation);
            Assert.Equal((byte)5, steps.Storage.CommunicationAddress);
        }
    }
}
