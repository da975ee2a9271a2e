using ArchitectureLayer.Architecture;
using ATV71Dtm.Drive.DeviceServices.Common.Tools;

namespace ATV71Dtm.Drive.DeviceServices.Common.FaultsSynchronization
{
    /// <summary>
    /// Reads the drive's fault history (the History configuration) while <see cref="CanUpdate"/> allows it.
    /// </summary>
    public class HistoryFaultsSynchronizationServiceATV71 : FaultsSynchronizationServiceATV71
    {
        #region Constants

        /// <summary>
        /// The identifier of the service as a state computation manager.
        /// </summary>
        private const string _StateManagerId = "HistoryFaultsStateManager";

        /// <summary>
        /// The configuration of the fault history.
        /// </summary>
        private const string _HistoryConfigurationId = "History";
        #endregion Constants

        #region Constructor

        /// <summary>
        /// Creates the service.
        /// </summary>
        /// <param name="kernel">The kernel that holds the parameters managers.</param>
        /// <param name="serviceTools">The tools that read the drive.</param>
        public HistoryFaultsSynchronizationServiceATV71(IKernel kernel, ServiceTools serviceTools)
            : base(_StateManagerId, kernel, serviceTools)
        {
            CanUpdate = true;
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets whether the next computation reads the history.
        /// </summary>
        public bool CanUpdate { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Reads the history parameters by blocks when <see cref="CanUpdate"/> allows it.
        /// </summary>
        public override void ComputeStates()
        {
            if (CanUpdate)
            {
                ServiceTools.UploadParametersByBlocks(GetFaultsConfiguration(_HistoryConfigurationId).Parameters);
            }
        }
        #endregion Methods
    }
}
