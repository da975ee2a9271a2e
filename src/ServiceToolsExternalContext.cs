using DD.SysDev.Architecture;

namespace ATV71Dtm.Drive.DeviceServices.Common.Tools
{
    /// <summary>
    /// What the service tools reach outside the device brick: the device's communication channel.
    /// </summary>
    public class ServiceToolsExternalContext
    {
        #region Constructor

        /// <summary>
        /// Creates the context of a device's communication channel.
        /// </summary>
        /// <param name="communicationChannel">The communication channel of the device.</param>
        public ServiceToolsExternalContext(ICommunicationChannel communicationChannel)
        {
            CommunicationChannel = communicationChannel;
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the communication channel of the device.
        /// </summary>
        public ICommunicationChannel CommunicationChannel { get; }

        /// <summary>
        /// Gets the identifier of the channel's current connection, empty while offline.
        /// </summary>
        public string ConnectionId
        {
            get { return CommunicationChannel.ConnectionId; }
        }
        #endregion Properties
    }
}
