// Stand-in for the drive (a device, which can't be had here): a table of holding registers that answers Modbus
// function 3 (read holding registers) as a drive would, with Modbus exception answers for what it can't serve.
using System;
using System.Collections.Generic;

using DD.SysDev.Architecture;

namespace Stubs.Drive
{
    /// <summary>
    /// A drive that answers Modbus requests from its register table.
    /// </summary>
    public class ModbusDrive : ICommunicationChannel
    {
        /// <summary>
        /// The Modbus function that reads holding registers.
        /// </summary>
        private const byte _ReadHoldingRegistersFunction = 3;

        /// <summary>
        /// The most registers that one read may ask for.
        /// </summary>
        private const int _MaxRegistersPerRead = 125;

        /// <summary>
        /// The Modbus exception code of a function the drive does not serve.
        /// </summary>
        private const byte _IllegalFunctionCode = 1;

        /// <summary>
        /// The Modbus exception code of an address the drive does not hold.
        /// </summary>
        private const byte _IllegalDataAddressCode = 2;

        /// <summary>
        /// The Modbus exception code of a register count out of range.
        /// </summary>
        private const byte _IllegalDataValueCode = 3;

        /// <summary>
        /// The registers by address; the host writes them while the synchronization reads them.
        /// </summary>
        private readonly Dictionary<ushort, ushort> registers = new Dictionary<ushort, ushort>();

        /// <summary>
        /// Gets the identifier of the current connection, empty while offline.
        /// </summary>
        public string ConnectionId { get; private set; } = string.Empty;

        /// <summary>
        /// Connects, with a new connection identifier.
        /// </summary>
        public void Connect()
        {
            ConnectionId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Disconnects: the connection identifier is empty.
        /// </summary>
        public void Disconnect()
        {
            ConnectionId = string.Empty;
        }

        /// <summary>
        /// Sets a register, adding it where the drive did not hold it.
        /// </summary>
        /// <param name="address">The address of the register.</param>
        /// <param name="value">The value of the register.</param>
        public void SetRegister(ushort address, ushort value)
        {
            lock (registers)
            {
                registers[address] = value;
            }
        }

        /// <summary>
        /// Removes a register: the drive no longer holds its address.
        /// </summary>
        /// <param name="address">The address of the register.</param>
        public void RemoveRegister(ushort address)
        {
            lock (registers)
            {
                registers.Remove(address);
            }
        }

        /// <summary>
        /// Answers one Modbus protocol data unit.
        /// </summary>
        /// <param name="pdu">The request: function code then data.</param>
        /// <returns>For function 3, [3, byte count, registers big-endian]; else an exception answer [function | 0x80, code].</returns>
        public byte[] Request(byte[] pdu)
        {
            if (pdu[0] != _ReadHoldingRegistersFunction)
            {
                return new byte[] { (byte)(pdu[0] | 0x80), _IllegalFunctionCode };
            }

            int address = pdu[1] << 8 | pdu[2];
            int count = pdu[3] << 8 | pdu[4];
            if (count == 0 || count > _MaxRegistersPerRead)
            {
                return new byte[] { _ReadHoldingRegistersFunction | 0x80, _IllegalDataValueCode };
            }

            byte[] answer = new byte[2 + 2 * count];
            answer[0] = _ReadHoldingRegistersFunction;
            answer[1] = (byte)(2 * count);
            lock (registers)
            {
                for (int index = 0; index < count; index++)
                {
                    ushort value;
                    if (address + index > ushort.MaxValue || !registers.TryGetValue((ushort)(address + index), out value))
                    {
                        return new byte[] { _ReadHoldingRegistersFunction | 0x80, _IllegalDataAddressCode };
                    }

                    answer[2 + 2 * index] = (byte)(value >> 8);
                    answer[3 + 2 * index] = (byte)value;
                }
            }

            return answer;
        }
    }
}
