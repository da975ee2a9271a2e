// Stand-in for the device module framework's device bricks (the maker's host program, which can't be had here):
// a device brick holds the device's parameters manager and its communication channel.
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;

namespace DD.SysDev.Architecture
{
    /// <summary>
    /// The channel through which the host talks to a device.
    /// </summary>
    public interface ICommunicationChannel
    {
        /// <summary>
        /// Gets the identifier of the current connection, empty while offline.
        /// </summary>
        string ConnectionId { get; }

        /// <summary>
        /// Sends one Modbus protocol data unit to the device.
        /// </summary>
        /// <param name="pdu">The request: function code then data.</param>
        /// <returns>The answer of the device: function code (with bit 7 set for an exception) then data.</returns>
        byte[] Request(byte[] pdu);
    }

    /// <summary>
    /// A brick that stands for a device.
    /// </summary>
    public interface IDeviceBrick : IBrick
    {
        /// <summary>
        /// Gets the parameters manager of the device.
        /// </summary>
        IParametersManager ParametersManager { get; }

        /// <summary>
        /// Gets the communication channel of the device.
        /// </summary>
        ICommunicationChannel CommunicationChannel { get; }
    }

    /// <summary>
    /// The host's device brick.
    /// </summary>
    public class DeviceBrick : IDeviceBrick
    {
        /// <summary>
        /// Creates a device brick.
        /// </summary>
        /// <param name="id">The identifier of the brick.</param>
        /// <param name="kernel">The kernel that holds the brick.</param>
        /// <param name="parametersManager">The parameters manager of the device.</param>
        /// <param name="communicationChannel">The communication channel of the device.</param>
        public DeviceBrick(string id, IKernel kernel, IParametersManager parametersManager, ICommunicationChannel communicationChannel)
        {
            Id = id;
            Kernel = kernel;
            ParametersManager = parametersManager;
            CommunicationChannel = communicationChannel;
        }

        /// <summary>
        /// Gets the identifier of the brick.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the kernel that holds the brick.
        /// </summary>
        public IKernel Kernel { get; }

        /// <summary>
        /// Gets the parameters manager of the device.
        /// </summary>
        public IParametersManager ParametersManager { get; }

        /// <summary>
        /// Gets the communication channel of the device.
        /// </summary>
        public ICommunicationChannel CommunicationChannel { get; }
    }
}
