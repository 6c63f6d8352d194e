/*
 * Checks the steps that list the connected interfaces and select the connection, and the
 * identify-only switch. Each test builds a ProgramSteps from command-line arguments and connection
 * variables, runs Program's steps by name, and reads back the exit code, the stored selection, the
 * log lines and the printed text.
 */
using MultiOneWorkflowCore;
using Xunit;

namespace MultiOneWorkflow.Tests
{
    /// <summary>The connected interfaces, the connection and identify only, through Program's steps.</summary>
    public class ConnectionTests
    {
        /// <summary>
        /// Two DALI ports separated by a semicolon; the listing test expects them printed in this
        /// order.
        /// </summary>
        private const string TwoDaliPorts = "MULTIONE_DALI_PORTS=COM3;COM4";

        [Fact]
        public void ListsTheDaliPorts()
        {
            var steps = new ProgramSteps(new[] { "/il", "d" }, TwoDaliPorts);

            Assert.Equal(ExitCode.Success, steps.Run("ShowAvailableInterfaces"));
            // The expected text has one port per line, each ending in "\n", the last one included.
            Assert.Equal("COM3\nCOM4\n", steps.Output.ToString());
        }

        [Fact]
        public void ListsTheSimpleSetInterfaceAndThePortsOfAnotherNfcInterface()
        {
            // ProgramSteps splits each setting at its first '=' only, so the variable receives
            // "LCN9600;NFC01=COM5" whole; the expected listing shows LCN9600 as it stands and, for
            // the NFC01=COM5 entry, only its port.
            var steps = new ProgramSteps(new[] { "/il", "s" }, "MULTIONE_NFC_INTERFACES=LCN9600;NFC01=COM5");

            Assert.Equal(ExitCode.Success, steps.Run("ShowAvailableInterfaces"));
            Assert.Equal("LCN9600\nCOM5\n", steps.Output.ToString());
        }

        [Theory]
        [InlineData("d", "INFO No DALI interface is connected. Connect an interface first.")]
        [InlineData("s", "INFO No SimpleSet interface is connected. Connect an interface first.")]
        public void SaysWhenNoInterfaceIsConnected(string protocol, string line)
        {
            // No environment is passed, so every connection variable is cleared; the step still
            // succeeds, logs the INFO line for the protocol and prints nothing.
            var steps = new ProgramSteps(new[] { "/il", protocol });

            Assert.Equal(ExitCode.Success, steps.Run("ShowAvailableInterfaces"));
            Assert.True(steps.Log.Has(line));
            Assert.Equal("", steps.Output.ToString());
        }

        [Theory]
        [InlineData("/il", "ShowAvailableInterfaces")]
        [InlineData("/p", "ConnectionSettings")]
        public void AnUnknownProtocolIsRefused(string flag, string step)
        {
            // "x" is neither "d" nor "s"; the listing flag and the protocol flag both refuse it
            // with the same code and line.
            var steps = new ProgramSteps(new[] { flag, "x" }, TwoDaliPorts);

            Assert.Equal(ExitCode.WrongProtocol, steps.Run(step));
            Assert.True(steps.Log.Has("ERROR The protocol given is not valid here."));
        }

        [Fact]
        public void TheOnlyConnectedPortIsTaken()
        {
            // With one DALI port and no /id, the step selects that port and names the interface
            // "DALI USB".
            var steps = new ProgramSteps(new[] { "/p", "d" }, "MULTIONE_DALI_PORTS=COM3");

            Assert.Equal(ExitCode.Success, steps.Run("ConnectionSettings"));
            Assert.Equal("DALI USB", steps.Storage.SelectedInterface);
            Assert.Equal("COM3", steps.Storage.SelectedPort);
        }

        [Fact]
        public void InterfaceWorksAsProtocol()
        {
            // /i gives the protocol as /p does; "s" with an NFC01=COM5 entry selects the NFC
            // communication type, the interface name and its port.
            var steps = new ProgramSteps(new[] { "/i", "s" }, "MULTIONE_NFC_INTERFACES=NFC01=COM5");

            Assert.Equal(ExitCode.Success, steps.Run("ConnectionSettings"));
            Assert.Equal(CommLayerInterface.CommType.NFC, steps.Storage.CommunicationType);
            Assert.Equal("NFC01", steps.Storage.SelectedInterface);
            Assert.Equal("COM5", steps.Storage.SelectedPort);
        }

        [Fact]
        public void SeveralPortsNeedAnId()
        {
            // Two DALI ports and no /id: the step fails and leaves SelectedPort null.
            var steps = new ProgramSteps(new[] { "/p", "d" }, TwoDaliPorts);

            Assert.Equal(ExitCode.MultipleInterfacesConnectedForProtocol, steps.Run("ConnectionSettings"));
            Assert.Null(steps.Storage.SelectedPort);
        }

        [Fact]
        public void TheIdChoosesAPortInAnyCase()
        {
            // /id COM4 matches a listed port and is stored as "com4", so the test expects the
            // match to ignore case and the stored value to be lower case.
            var steps = new ProgramSteps(new[] { "/p", "d", "/id", "COM4" }, TwoDaliPorts);

            Assert.Equal(ExitCode.Success, steps.Run("ConnectionSettings"));
            Assert.Equal("DALI USB", steps.Storage.SelectedInterface);
            Assert.Equal("com4", steps.Storage.SelectedPort);
        }

        [Fact]
        public void AnIdThatIsNotConnectedIsRefused()
        {
            var steps = new ProgramSteps(new[] { "/p", "d", "/id", "COM9" }, TwoDaliPorts);

            Assert.Equal(ExitCode.InterfaceNotConnected, steps.Run("ConnectionSettings"));
            Assert.True(steps.Log.Has("ERROR The interface given with /id is not connected. Application exits."));
        }

        [Fact]
        public void IdentifyOnlySkipsTheFeatureAndScheduleSteps()
        {
            // The four steps run in Main's order; the test expects the feature and schedule steps
            // to succeed without /f or /s and to log one skip line each.
            var steps = new ProgramSteps(new[] { "/p", "d", "/identifyonly", "true" }, "MULTIONE_DALI_PORTS=COM3");

            Assert.Equal(ExitCode.Success, steps.Run("ConnectionSettings"));
            Assert.Equal(ExitCode.Success, steps.Run("DeviceInfo"));
            Assert.Equal(ExitCode.Success, steps.Run("FeatureFile"));
            Assert.Equal(ExitCode.Success, steps.Run("ScheduleFile"));

            Assert.True(steps.Storage.IdentifyOnly);
            Assert.True(steps.Log.Has("INFO Identify only: the feature configuration is skipped."));
            Assert.True(steps.Log.Has("INFO Identify only: the schedule is skipped."));
        }
    }
}
