using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ATV71Dtm.Drive.DeviceServices.Common.StatesSynchronization;
using ATV71Dtm.Drive.DeviceServices.Common.Tools;

namespace ATV71Dtm.Drive.DeviceServices.Common.FaultsSynchronization
{
    /// <summary>
    /// What the fault synchronization services share: the drive's fault configurations, reached through the
    /// parameters manager named by <see cref="FaultsParametersManagerId"/>.
    /// </summary>
    public abstract class FaultsSynchronizationServiceATV71 : IStateComputationManager
    {
        #region Constants

        /// <summary>
        /// The model that holds the fault configurations and the drive's registers.
        /// </summary>
        protected const string _FaultsModelId = "DeviceParameters";
        #endregion Constants

        #region Fields

        /// <summary>
        /// The kernel that holds the parameters managers.
        /// </summary>
        private readonly IKernel kernel;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Creates a fault synchronization service.
        /// </summary>
        /// <param name="id">The identifier of the service as a state computation manager.</param>
        /// <param name="kernel">The kernel that holds the parameters managers.</param>
        /// <param name="serviceTools">The tools that read the drive.</param>
        protected FaultsSynchronizationServiceATV71(string id, IKernel kernel, ServiceTools serviceTools)
        {
            Id = id;
            this.kernel = kernel;
            ServiceTools = serviceTools;
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the identifier of the service as a state computation manager.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets or sets the identifier of the parameters manager that holds the fault configurations.
        /// </summary>
        public string FaultsParametersManagerId { get; set; }

        /// <summary>
        /// Gets the tools that read the drive.
        /// </summary>
        protected ServiceTools ServiceTools { get; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Computes the service's states.
        /// </summary>
        public abstract void ComputeStates();

        /// <summary>
        /// Gets a fault configuration.
        /// </summary>
        /// <param name="configurationId">The identifier of the configuration.</param>
        /// <returns>The configuration.</returns>
        protected IConfiguration GetFaultsConfiguration(string configurationId)
        {
            ParametersManagerBrick parametersManagerBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(FaultsParametersManagerId);
            return parametersManagerBrick.parameterManagerPort.GetModel(_FaultsModelId).GetConfiguration(configurationId);
        }
        #endregion Methods
    }
}
