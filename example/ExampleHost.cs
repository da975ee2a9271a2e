using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using Stubs.Drive;
using ATV71Dtm.Drive.DeviceServices.Common.StatesSynchronization;

namespace Example
{
    /// <summary>
    /// Does the host's part: the kernel and its parameters managers from the models file, the drive, the device
    /// brick and the service, created as the host creates them.
    /// </summary>
    public class ExampleHost
    {
        #region Constants

        /// <summary>
        /// The models file, shipped beside the project's assembly.
        /// </summary>
        private const string _ModelsFileName = "ParameterModels.txt";

        /// <summary>
        /// The parameters manager of the device brick.
        /// </summary>
        private const string _DeviceParametersManagerId = "ATV71#DEV#Drive#DeviceModule.CD.ParameterModel";

        /// <summary>
        /// The end of the full path of a parameter's register address.
        /// </summary>
        private const string _AddressAttributeNode = "|ATB#Address";

        /// <summary>
        /// The assembly of the project's services.
        /// </summary>
        private const string _ServicesAssemblyName = "ATV71Dtm";
        #endregion Constants

        #region Fields

        /// <summary>
        /// The register address of each parameter that has one, by parameter identifier.
        /// </summary>
        private readonly Dictionary<string, ushort> registerAddresses = new Dictionary<string, ushort>();
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Sets up the host: kernel, parameters managers, a connected drive holding a register (0) at every address
        /// of the models, the device brick and its default states synchronization service.
        /// </summary>
        public ExampleHost()
        {
            Kernel = new Kernel();
            AttributeFullPaths = ParametersManagerBrick._LoadModels(Path.Combine(AppContext.BaseDirectory, _ModelsFileName), Kernel);

            Drive = new ModbusDrive();
            foreach (string addressFullPath in AttributeFullPaths.Where(path => path.EndsWith(_AddressAttributeNode, StringComparison.Ordinal)))
            {
                string parameterNode = addressFullPath.Substring(0, addressFullPath.Length - _AddressAttributeNode.Length);
                ushort address = Convert.ToUInt16(ElementPath.GetExistingAttribute(addressFullPath, Kernel).AsObject(), CultureInfo.InvariantCulture);
                registerAddresses.Add(parameterNode.Substring(parameterNode.LastIndexOf('#') + 1), address);
                Drive.SetRegister(address, 0);
            }

            Drive.Connect();

            IParametersManager deviceParametersManager = Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(_DeviceParametersManagerId).parameterManagerPort;
            DeviceBrick = new DeviceBrick("Drive", Kernel, deviceParametersManager, Drive);

            Type serviceType = Assembly.Load(_ServicesAssemblyName).GetTypes().Single(type =>
                typeof(StatesSynchronizationService).IsAssignableFrom(type) &&
                type.GetCustomAttribute<DefaultServiceAttribute>()?.IsDefault == true);
            Service = (StatesSynchronizationService)Activator.CreateInstance(serviceType, (IDeviceBrick)DeviceBrick);
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the kernel.
        /// </summary>
        public Kernel Kernel { get; }

        /// <summary>
        /// Gets the full paths of all the attributes of the models, in the order of the models file.
        /// </summary>
        public IList<string> AttributeFullPaths { get; }

        /// <summary>
        /// Gets the drive.
        /// </summary>
        public ModbusDrive Drive { get; }

        /// <summary>
        /// Gets the device brick.
        /// </summary>
        public DeviceBrick DeviceBrick { get; }

        /// <summary>
        /// Gets the states synchronization service of the device brick.
        /// </summary>
        public StatesSynchronizationService Service { get; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Sets the drive's register of a parameter.
        /// </summary>
        /// <param name="parameterId">The identifier of the parameter.</param>
        /// <param name="value">The value of the register.</param>
        public void SetRegister(string parameterId, ushort value)
        {
            Drive.SetRegister(registerAddresses[parameterId], value);
        }
        #endregion Methods
    }
}
