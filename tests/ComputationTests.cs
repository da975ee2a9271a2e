using System.Collections.Generic;

using ATV71Dtm.Drive.DeviceServices.Common.Modbus.StatesSynchro;
using Xunit;

namespace ATV71Dtm.Tests
{
    /// <summary>
    /// The branches of the three public computations.
    /// </summary>
    public class ComputationTests
    {
        /// <summary>
        /// Local mode forced: the FLO-selected IL1R bit from 129 on (none past its 16 bits), LRS8 bit 9, CMDC 2.
        /// </summary>
        [Theory]
        [InlineData(128, 0xFFFF, 0, 0, false)]
        [InlineData(131, 0x0004, 0, 0, true)]
        [InlineData(131, 0x0003, 0, 0, false)]
        [InlineData(161, 0x0001, 0, 0, false)]
        [InlineData(0, 0, 0x0200, 0, true)]
        [InlineData(0, 0, 0x01FF, 0, false)]
        [InlineData(0, 0, 0, 2, true)]
        public void LocalModeForced(int flo, int il1r, int lrs8, int cmdc, bool expected)
        {
            Assert.Equal(expected, new StatesSynchronizationModbusATV71Service.LocalModeForcedComputation().ComputeState(_Values(
                "FLO", flo, "IL1R", il1r, "LRS8", lrs8, "CMDC", cmdc)));
        }

        /// <summary>
        /// Local stop: ETI bit 12, LRS4 bit 15, or HMIS 3, 8 or 12.
        /// </summary>
        [Theory]
        [InlineData(0x1000, 0, 0, true)]
        [InlineData(0, 0x8000, 0, true)]
        [InlineData(0, 0, 3, true)]
        [InlineData(0, 0, 8, true)]
        [InlineData(0, 0, 12, true)]
        [InlineData(0x0FFF, 0x7FFF, 1, false)]
        public void LocalStop(int eti, int lrs4, int hmis, bool expected)
        {
            Assert.Equal(expected, new StatesSynchronizationModbusATV71Service.LocalStopComputation().ComputeState(_Values(
                "ETI", eti, "LRS4", lrs4, "HMIS", hmis)));
        }

        /// <summary>
        /// Controlled by PS3: bit 15 of both CCC and CRC.
        /// </summary>
        [Theory]
        [InlineData(0x8000, 0x8000, true)]
        [InlineData(0x8000, 0x7FFF, false)]
        [InlineData(0x7FFF, 0x8000, false)]
        public void DeviceControledByPS3(int ccc, int crc, bool expected)
        {
            Assert.Equal(expected, new StatesSynchronizationModbusATV71Service.DeviceControledByPS3Computation().ComputeState(_Values(
                "CCC", ccc, "CRC", crc)));
        }

        /// <summary>
        /// Builds the values of a computation: boxed ushorts by parameter identifier.
        /// </summary>
        /// <param name="idsAndValues">Identifier, value, identifier, value...</param>
        /// <returns>The values.</returns>
        private static IDictionary<string, object> _Values(params object[] idsAndValues)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            for (int index = 0; index < idsAndValues.Length; index += 2)
            {
                values[(string)idsAndValues[index]] = (ushort)(int)idsAndValues[index + 1];
            }

            return values;
        }
    }
}
