using Xunit;

namespace ATV71Dtm.Tests
{
    /// <summary>
    /// The rules of a pass: descriptors, command panel branches, and what is read or kept.
    /// </summary>
    public class UpdateStatesTests : ServiceTestBase
    {
        /// <summary>
        /// A bit descriptor gives the negation of its state where the masked value is not the validation value.
        /// </summary>
        [Fact]
        public void BitDescriptorNegatesOtherwise()
        {
            host.SetRegister("ETA", 0x8000);

            Sync();

            Assert.Equal("False", State("RunningForward"));
            Assert.Equal("False", State("HighPowerSupply"));
        }

        /// <summary>
        /// Operation: enabled and not fluxing gives true; fluxing or not enabled gives false; current injection keeps
        /// it, unless ADC is CT.
        /// </summary>
        [Fact]
        public void OperationFollowsEnabledFluxingAndInjection()
        {
            host.SetRegister("ETA", 0x0004);
            host.SetRegister("HMIS", 4);
            Sync();
            Assert.Equal("True", CommandState("Operation"));

            host.SetRegister("ETI", 0x0020);
            Sync();
            Assert.Equal("True", CommandState("Operation"));

            Device("RAM", "ADC").ChangeFrom(this, "2");
            Sync();
            Assert.Equal("False", CommandState("Operation"));

            host.SetRegister("ETI", 0);
            Sync();
            Assert.Equal("True", CommandState("Operation"));

            host.SetRegister("HMIS", 9);
            Sync();
            Assert.Equal("False", CommandState("Operation"));

            host.SetRegister("HMIS", 4);
            host.SetRegister("ETA", 0);
            Sync();
            Assert.Equal("False", CommandState("Operation"));
        }

        /// <summary>
        /// Reset is allowed by the ETI bit or by a fault; the current fault is the LFT label in fault, else NOF.
        /// </summary>
        [Theory]
        [InlineData(0x0004, 0, "True", "NOF")]
        [InlineData(0, 0x0002, "True", "OCF")]
        [InlineData(0, 0, "False", "NOF")]
        public void ResetAllowedAndCurrentFault(int eti, int lrs1, string resetAllowed, string currentFault)
        {
            host.SetRegister("ETI", (ushort)eti);
            host.SetRegister("LRS1", (ushort)lrs1);
            host.SetRegister("LFT", 1);

            Sync();

            Assert.Equal(resetAllowed, CommandState("ResetAllowed"));
            Assert.Equal(currentFault, Device("CommandPanel", "CurrentFault").AsString());
        }

        /// <summary>
        /// CFI: the DF1 bit 7 status with HMIS FLT and LRS1 0 sets the fault state on the pass after the bit, and
        /// the pass still succeeds.
        /// </summary>
        [Theory]
        [InlineData(23, 0, "True")]
        [InlineData(23, 0x0004, "False")]
        [InlineData(4, 0, "False")]
        public void CfiFaultSetsTheFaultState(int hmis, int lrs1, string fault)
        {
            host.SetRegister("DF1", 0x0080);
            host.SetRegister("HMIS", (ushort)hmis);
            host.SetRegister("LRS1", (ushort)lrs1);
            host.SetRegister("LFT", 4);

            Sync();
            Assert.Equal("False", State("Fault"));
            Assert.True(Sync());
            Assert.Equal(fault, State("Fault"));
        }

        /// <summary>
        /// NLP clears run allowed; another HMIS leaves it.
        /// </summary>
        [Theory]
        [InlineData(13, "False")]
        [InlineData(4, "True")]
        public void NlpClearsRunAllowed(int hmis, string runAllowed)
        {
            host.SetRegister("HMIS", (ushort)hmis);

            Sync();

            Assert.Equal(runAllowed, CommandState("RunAllowed"));
        }

        /// <summary>
        /// While disconnected nothing is read nor mirrored, and the pass fails.
        /// </summary>
        [Fact]
        public void NothingIsMirroredWhileDisconnected()
        {
            host.SetRegister("LRS8", 0x0200);
            Sync();
            host.Drive.Disconnect();
            host.SetRegister("LRS8", 0);
            host.SetRegister("HMIS", 2);

            Assert.False(Sync());

            Assert.Equal("False", State("IsConnected"));
            Assert.Equal("True", State("LocalModeForced"));
            Assert.Equal("True", CommandState("LocalForced"));
            Assert.Equal("TUN", Device("CommandPanel", "HMIS").AsString());
        }

        /// <summary>
        /// A register that the drive does not hold leaves its block unread and its states kept, and fails the pass;
        /// the blocks past a gap in addresses are read.
        /// </summary>
        [Fact]
        public void MissingRegisterLeavesOnlyItsBlockUnread()
        {
            host.SetRegister("LRS1", 0x0004);
            host.SetRegister("L2A", 7);
            Assert.True(Sync());

            host.Drive.RemoveRegister(ushort.Parse(Device("RAM", "LRS4", "Address").AsString()));
            host.Drive.RemoveRegister(ushort.Parse(Device("RAM", "L1A", "Address").AsString()));
            host.SetRegister("LRS1", 0);
            host.SetRegister("HMIS", 4);
            host.SetRegister("L2A", 8);
            host.SetRegister("AI1C", 10);

            Assert.False(Sync());

            Assert.Equal("True", State("MotorRunning"));
            Assert.Equal("4", Device("RAM", "LRS1").AsString());
            Assert.Equal("RUN", Device("CommandPanel", "HMIS").AsString());
            Assert.Equal("7", Device("RAM", "L2A").AsString());
            Assert.Equal("10", Device("RAM", "AI1C").AsString());
        }

        /// <summary>
        /// The history is read on the first pass, then only on a pass where a fault bit changed, or LFT changed while
        /// started.
        /// </summary>
        [Fact]
        public void HistoryIsReadOnlyWhenAFaultChanged()
        {
            host.SetRegister("DP1", 1);
            Sync();
            Assert.Equal("1", Device("History", "DP1").AsString());

            host.SetRegister("DP1", 2);
            Sync();
            Assert.Equal("1", Device("History", "DP1").AsString());

            host.SetRegister("DF1", 0x0004);
            Sync();
            Assert.Equal("2", Device("History", "DP1").AsString());

            host.Service.Start();
            host.SetRegister("DP1", 3);
            host.SetRegister("LFT", 1);
            Sync();
            Assert.Equal("3", Device("History", "DP1").AsString());

            host.Service.Stop();
            host.SetRegister("DP1", 4);
            host.SetRegister("LFT", 2);
            Sync();
            Assert.Equal("3", Device("History", "DP1").AsString());
        }

        /// <summary>
        /// A first pass while disconnected reads nothing, so the history is read on the first connected pass.
        /// </summary>
        [Fact]
        public void HistoryIsReadOnTheFirstConnectedPass()
        {
            host.Drive.Disconnect();
            Sync();
            host.Drive.Connect();
            host.SetRegister("DP1", 1);

            Sync();

            Assert.Equal("1", Device("History", "DP1").AsString());
        }
    }
}
