using System.Collections.Generic;

using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Parameters;
using ATV71Dtm.Drive.DeviceServices.Common.Tools.ParametersManager;

namespace ATV71Dtm.Drive.DeviceServices.Common.Tools
{
    /// <summary>
    /// The tools through which a service reads the parameters of its device.
    /// </summary>
    public abstract class ServiceTools
    {
        #region Constructor

        /// <summary>
        /// Creates the tools of a service.
        /// </summary>
        /// <param name="name">The name of the tools, used in their log messages.</param>
        /// <param name="owner">The device brick that owns the service.</param>
        /// <param name="externalContext">What the tools reach outside the device brick.</param>
        protected ServiceTools(string name, IDeviceBrick owner, ServiceToolsExternalContext externalContext)
        {
            Name = name;
            ExternalContext = externalContext;
            ParametersManagerTools = new ParametersManagerTools(owner.Kernel);
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the name of the tools.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets or sets the parameters manager whose parameters the tools read.
        /// </summary>
        public IParametersManager ParametersManager { get; set; }

        /// <summary>
        /// Gets the identifier of the device's current connection, empty while offline.
        /// </summary>
        public string ConnectionId
        {
            get { return ExternalContext.ConnectionId; }
        }

        /// <summary>
        /// Gets the tools that resolve parameters by full path.
        /// </summary>
        public ParametersManagerTools ParametersManagerTools { get; }

        /// <summary>
        /// Gets what the tools reach outside the device brick.
        /// </summary>
        protected ServiceToolsExternalContext ExternalContext { get; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Reads parameters of <see cref="ParametersManager"/> from the device.
        /// </summary>
        /// <param name="parameterIds">The identifiers of the parameters.</param>
        /// <param name="relativePath">The path of their configuration in the parameters manager: "MDL#..|CFG#..".</param>
        /// <returns>The values read now by parameter identifier; a parameter that could not be read is left out.</returns>
        public abstract IDictionary<string, object> ReadFunctions(IList<string> parameterIds, string relativePath);

        /// <summary>
        /// Reads parameters from the device into their values, by blocks of consecutive addresses.
        /// </summary>
        /// <param name="parameters">The parameters; null ones are skipped.</param>
        public abstract void UploadParametersByBlocks(IEnumerable<IParameter> parameters);
        #endregion Methods
    }
}
