using Example;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace ATV71Dtm.Tests
{
    /// <summary>
    /// Sets up the service as the example does, and reads the models.
    /// </summary>
    public abstract class ServiceTestBase
    {
        /// <summary>
        /// The device's parameters manager and model.
        /// </summary>
        private const string _DeviceModelPath = "ATV71#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#DeviceParameters";

        /// <summary>
        /// The state parameters manager.
        /// </summary>
        private const string _StateManagerId = "ATV71#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        /// <summary>
        /// The host: models, drive, device brick and service.
        /// </summary>
        protected readonly ExampleHost host = new ExampleHost();

        /// <summary>
        /// Runs one pass.
        /// </summary>
        /// <returns>The result of the pass.</returns>
        protected bool Sync()
        {
            return host.Service.Synchronize();
        }

        /// <summary>
        /// Gets an attribute of the device model.
        /// </summary>
        /// <param name="configurationId">The configuration.</param>
        /// <param name="parameterId">The parameter.</param>
        /// <param name="attributeId">The attribute.</param>
        /// <returns>The attribute.</returns>
        protected IAttribute Device(string configurationId, string parameterId, string attributeId = "Value")
        {
            return ElementPath.GetExistingAttribute(_DeviceModelPath + "|CFG#" + configurationId + "|PRM#" + parameterId + "|ATB#" + attributeId, host.Kernel);
        }

        /// <summary>
        /// Gets the attribute of a state.
        /// </summary>
        /// <param name="stateId">The state.</param>
        /// <returns>The state's attribute.</returns>
        protected IAttribute StateAttribute(string stateId)
        {
            return ElementPath.GetExistingAttribute(_StateManagerId + "|MDL#States|CFG#Device|PRM#" + stateId + "|ATB#Value", host.Kernel);
        }

        /// <summary>
        /// Gets a state as text.
        /// </summary>
        /// <param name="stateId">The state.</param>
        /// <returns>The state's value as text.</returns>
        protected string State(string stateId)
        {
            return StateAttribute(stateId).AsString();
        }

        /// <summary>
        /// Gets a command panel state as text.
        /// </summary>
        /// <param name="commandStateId">The command panel state, without "State_".</param>
        /// <returns>The state's value as text.</returns>
        protected string CommandState(string commandStateId)
        {
            return ElementPath.GetExistingAttribute(_StateManagerId + "|MDL#Environment|CFG#ATVCommandState|PRM#State_" + commandStateId + "|ATB#command.state", host.Kernel).AsString();
        }
    }
}
