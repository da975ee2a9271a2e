using System.Diagnostics;
using System.Threading;

using Xunit;

namespace ATV71Dtm.Tests
{
    /// <summary>
    /// What the service does, one test each, through the service as the example sets it up.
    /// </summary>
    public class ServiceTests : ServiceTestBase
    {
        /// <summary>
        /// Drive states: the eleven states from the source registers.
        /// </summary>
        [Fact]
        public void DriveStatesFollowTheSourceRegisters()
        {
            host.SetRegister("ETA", 0x0014);
            host.SetRegister("ETI", 0x0025);
            host.SetRegister("LRS1", 0x0006);
            host.SetRegister("LRS4", 0x8000);
            host.SetRegister("LRS8", 0x0200);
            host.SetRegister("CCC", 0x8000);
            host.SetRegister("CRC", 0x8000);

            Assert.True(Sync());

            foreach (string stateId in new[] { "LocalModeForced", "MemorizationInProgress", "HighPowerSupply", "MotorRunning", "CurrentInjection",
                "RunningForward", "OperationEnabled", "Fault", "FaultResetAllowed", "DeviceControledByPS3", "LocalStop", "IsConnected" })
            {
                Assert.True(State(stateId) == "True", stateId);
            }
        }

        /// <summary>
        /// Command panel mirroring: HMIS and LFT labels and the command states.
        /// </summary>
        [Fact]
        public void CommandPanelMirrorsTheDrive()
        {
            host.Service.Start();
            host.SetRegister("HMIS", 2);
            host.SetRegister("LFT", 1);
            host.SetRegister("ETA", 0x0004);
            host.SetRegister("ETI", 0x1004);
            host.SetRegister("LRS8", 0x0200);

            Assert.True(Sync());
            host.Service.Stop();

            Assert.Equal("RDY", Device("CommandPanel", "HMIS").AsString());
            Assert.Equal("OCF", Device("CommandPanel", "LFT").AsString());
            Assert.Equal("NOF", Device("CommandPanel", "CurrentFault").AsString());
            Assert.Equal("True", State("ForcedLocal"));
            foreach (string commandStateId in new[] { "LocalForced", "LocalStop", "Operation", "ResetAllowed" })
            {
                Assert.True(CommandState(commandStateId) == "True", commandStateId);
            }
        }

        /// <summary>
        /// Faults: a current fault bit sets and clears its status; the history is read on the first pass.
        /// </summary>
        [Fact]
        public void FaultStatusesFollowTheFaultRegister()
        {
            host.SetRegister("DF1", 0x0080);
            host.SetRegister("DP1", 5);

            Sync();
            Assert.Equal("1", Device("Faults", "DF1_07", "Status").AsString());
            Assert.Equal("0", Device("Faults", "DF1_03", "Status").AsString());
            Assert.Equal("5", Device("History", "DP1").AsString());

            host.SetRegister("DF1", 0);
            Sync();
            Assert.Equal("0", Device("Faults", "DF1_07", "Status").AsString());
        }

        /// <summary>
        /// Multi-configuration, channel activation and monitoring I/O uploads.
        /// </summary>
        /// <param name="parameterIds">The parameters that the upload reads.</param>
        [Theory]
        [InlineData("CNF1 CNF2 CNFS CHM RRS RIN FCAO")]
        [InlineData("FRH IL1R CMD CMD1 CMD2 CMD3 CMD4")]
        [InlineData("AI1C AI2C AO1C AI3C AI4C AO2C AO3C OL1R L1A L2A L3A L4A L5A L6A L7A L8A L9A L10A L11A L12A L13A L14A")]
        public void UploadReadsItsParameters(string parameterIds)
        {
            string[] ids = parameterIds.Split(' ');
            for (int index = 0; index < ids.Length; index++)
            {
                host.SetRegister(ids[index], (ushort)(index + 1));
            }

            Sync();

            for (int index = 0; index < ids.Length; index++)
            {
                Assert.Equal((index + 1).ToString(), Device("RAM", ids[index]).AsString());
            }
        }

        /// <summary>
        /// Life cycle: the host's service runs passes on its timer between Start and Stop.
        /// </summary>
        [Fact]
        public void StartRunsPassesUntilStop()
        {
            Assert.True(host.Service.BeforeExecute());
            host.Service.Start();
            Assert.Equal("True", State("Running"));

            Stopwatch stopwatch = Stopwatch.StartNew();
            while (State("IsConnected") != "True" && stopwatch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(50);
            }

            host.Service.Stop();
            Assert.Equal("True", State("IsConnected"));
            Assert.Equal("False", State("Running"));
        }

        /// <summary>
        /// Life cycle: Stop returns once the timer's pass in progress has ended.
        /// </summary>
        [Fact]
        public void StopWaitsForThePassInProgress()
        {
            ManualResetEventSlim passStarted = new ManualResetEventSlim();
            StateAttribute("IsConnected").ValueChanged += (sender, attribute) =>
                {
                    passStarted.Set();
                    Thread.Sleep(500);
                };
            host.SetRegister("ETA", 0x0010);
            host.Service.Start();
            Assert.True(passStarted.Wait(5000));

            host.Service.Stop();

            Assert.Equal("True", State("HighPowerSupply"));
        }
    }
}
