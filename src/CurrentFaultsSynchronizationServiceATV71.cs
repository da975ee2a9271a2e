using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ATV71Dtm.Drive.DeviceServices.Common.Tools;

namespace ATV71Dtm.Drive.DeviceServices.Common.FaultsSynchronization
{
    /// <summary>
    /// Keeps the drive's current faults in step: each parameter "DFn_bb" of the Faults configuration gets the Status
    /// "1" or "0" from bit bb of the register DFn.
    /// </summary>
    public class CurrentFaultsSynchronizationServiceATV71 : FaultsSynchronizationServiceATV71
    {
        #region Constants

        /// <summary>
        /// The identifier of the service as a state computation manager.
        /// </summary>
        private const string _StateManagerId = "CurrentFaultsStateManager";

        /// <summary>
        /// The configuration of the current faults.
        /// </summary>
        private const string _FaultsConfigurationId = "Faults";

        /// <summary>
        /// The attribute of a fault's status.
        /// </summary>
        private const string _StatusAttributeId = "Status";

        /// <summary>
        /// Separates the register from the bit in a fault's identifier.
        /// </summary>
        private const char _RegisterBitSeparator = '_';

        /// <summary>
        /// The path of the fault registers in the parameters manager.
        /// </summary>
        private static readonly string _RegistersRelativePath = ElementPath._CreatePathFromNodes(
            ElementPath._CreateNode("MDL", _FaultsModelId), ElementPath._CreateNode("CFG", "RAM"));
        #endregion Constants

        #region Constructor

        /// <summary>
        /// Creates the service.
        /// </summary>
        /// <param name="kernel">The kernel that holds the parameters managers.</param>
        /// <param name="serviceTools">The tools that read the drive.</param>
        public CurrentFaultsSynchronizationServiceATV71(IKernel kernel, ServiceTools serviceTools)
            : base(_StateManagerId, kernel, serviceTools)
        {
            ChangedStateIds = new List<string>();
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the identifiers of the faults whose status changed in the last computation.
        /// </summary>
        public IList<string> ChangedStateIds { get; private set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Reads the fault registers and sets the faults' statuses; a register that could not be read leaves its
        /// statuses as they were.
        /// </summary>
        public override void ComputeStates()
        {
            List<IParameter> faults = GetFaultsConfiguration(_FaultsConfigurationId).Parameters.ToList();
            List<string> registerIds = faults.Select(fault => fault.Id.Split(_RegisterBitSeparator)[0]).Distinct().ToList();
            IDictionary<string, object> registers = ServiceTools.ReadFunctions(registerIds, _RegistersRelativePath);

            List<string> changedStateIds = new List<string>();
            foreach (IParameter fault in faults)
            {
                string[] registerAndBit = fault.Id.Split(_RegisterBitSeparator);
                object register;
                if (registers.TryGetValue(registerAndBit[0], out register))
                {
                    int bit = int.Parse(registerAndBit[1], CultureInfo.InvariantCulture);
                    string status = ((ushort)register >> bit & 1).ToString(CultureInfo.InvariantCulture);
                    IAttribute statusAttribute = fault.GetAttribute(_StatusAttributeId);
                    if (statusAttribute.AsString() != status)
                    {
                        changedStateIds.Add(fault.Id);
                        statusAttribute.ChangeFrom(this, status);
                    }
                }
            }

            ChangedStateIds = changedStateIds;
        }
        #endregion Methods
    }
}
