using System.Collections.Generic;
using System.Threading;

using log4net;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ATV71Dtm.Drive.DeviceServices.Common.Tools;

namespace ATV71Dtm.Drive.DeviceServices.Common.StatesSynchronization
{
    /// <summary>
    /// The base of the services that keep a device's states in step with its source parameters: one pass a second
    /// while started.
    /// </summary>
    public abstract class StatesSynchronizationService : Service
    {
        #region Constants

        /// <summary>
        /// The path of the states in the state parameters manager.
        /// </summary>
        private const string _StatesRelativePath = "MDL#States|CFG#Device";

        /// <summary>
        /// The path of the command panel states in the state parameters manager.
        /// </summary>
        private const string _CommandPanelRelativePath = "MDL#Environment|CFG#ATVCommandState";

        /// <summary>
        /// The attribute of a state.
        /// </summary>
        private const string _StateAttributeId = "Value";

        /// <summary>
        /// The attribute of a command panel state.
        /// </summary>
        private const string _CommandPanelAttributeId = "command.state";

        /// <summary>
        /// The time between two passes while started, in milliseconds.
        /// </summary>
        private const int _SynchronizationPeriod = 1000;

        /// <summary>
        /// The logger of the synchronization.
        /// </summary>
        private static readonly ILog _Logger = LogManager.GetLogger(typeof(StatesSynchronizationService));
        #endregion Constants

        #region Fields

        /// <summary>
        /// The kernel that holds the parameters managers.
        /// </summary>
        protected readonly IKernel kernel;

        /// <summary>
        /// The identifier of the parameters manager that holds the states.
        /// </summary>
        private readonly string stateParametersManagerId;

        /// <summary>
        /// The state descriptors, in the order added.
        /// </summary>
        private readonly List<StateDescriptor> stateDescriptors = new List<StateDescriptor>();

        /// <summary>
        /// The state computation managers, in the order added.
        /// </summary>
        private readonly List<IStateComputationManager> stateComputationManagers = new List<IStateComputationManager>();

        /// <summary>
        /// Keeps passes one at a time.
        /// </summary>
        private readonly object synchronizationLock = new object();

        /// <summary>
        /// The timer of the passes while started.
        /// </summary>
        private Timer synchronizationTimer;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Creates the service of a device brick.
        /// </summary>
        /// <param name="owner">The device brick that owns the service.</param>
        /// <param name="stateParametersManagerId">The identifier of the parameters manager that holds the states.</param>
        protected StatesSynchronizationService(IDeviceBrick owner, string stateParametersManagerId)
        {
            kernel = owner.Kernel;
            this.stateParametersManagerId = stateParametersManagerId;
            ServiceToolsExternalContext = new ServiceToolsExternalContext(owner.CommunicationChannel);
            IsFirstSynchronization = true;

            _StateFullPathLocalModeForced = GetStateFullPath("LocalModeForced");
            _StateFullPathMemorizationInProgress = GetStateFullPath("MemorizationInProgress");
            _StateFullPathHighPowerSupply = GetStateFullPath("HighPowerSupply");
            _StateFullPathMotorRunning = GetStateFullPath("MotorRunning");
            _StateFullPathCurrentInjection = GetStateFullPath("CurrentInjection");
            _StateFullPathRunningForward = GetStateFullPath("RunningForward");
            StateFullPathOperationEnabled = GetStateFullPath("OperationEnabled");
            _StateFullPathFault = GetStateFullPath("Fault");
            _StateFullPathFaultResetAllowed = GetStateFullPath("FaultResetAllowed");
            _StateFullPathDeviceControledByPS3 = GetStateFullPath("DeviceControledByPS3");
            _StateFullPathLocalStop = GetStateFullPath("LocalStop");
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the tools that read the device's parameters.
        /// </summary>
        protected ServiceTools ServiceTools { get; set; }

        /// <summary>
        /// Gets what the service tools reach outside the device brick.
        /// </summary>
        protected ServiceToolsExternalContext ServiceToolsExternalContext { get; }

        /// <summary>
        /// Gets whether the first pass with the device connected is still to end.
        /// </summary>
        protected bool IsFirstSynchronization { get; private set; }

        /// <summary>
        /// Gets the full path of the LocalModeForced state.
        /// </summary>
        protected string _StateFullPathLocalModeForced { get; }

        /// <summary>
        /// Gets the full path of the MemorizationInProgress state.
        /// </summary>
        protected string _StateFullPathMemorizationInProgress { get; }

        /// <summary>
        /// Gets the full path of the HighPowerSupply state.
        /// </summary>
        protected string _StateFullPathHighPowerSupply { get; }

        /// <summary>
        /// Gets the full path of the MotorRunning state.
        /// </summary>
        protected string _StateFullPathMotorRunning { get; }

        /// <summary>
        /// Gets the full path of the CurrentInjection state.
        /// </summary>
        protected string _StateFullPathCurrentInjection { get; }

        /// <summary>
        /// Gets the full path of the RunningForward state.
        /// </summary>
        protected string _StateFullPathRunningForward { get; }

        /// <summary>
        /// Gets the full path of the OperationEnabled state.
        /// </summary>
        protected string StateFullPathOperationEnabled { get; }

        /// <summary>
        /// Gets the full path of the Fault state.
        /// </summary>
        protected string _StateFullPathFault { get; }

        /// <summary>
        /// Gets the full path of the FaultResetAllowed state.
        /// </summary>
        protected string _StateFullPathFaultResetAllowed { get; }

        /// <summary>
        /// Gets the full path of the DeviceControledByPS3 state.
        /// </summary>
        protected string _StateFullPathDeviceControledByPS3 { get; }

        /// <summary>
        /// Gets the full path of the LocalStop state.
        /// </summary>
        protected string _StateFullPathLocalStop { get; }

        /// <summary>
        /// Gets the LocalModeForced state.
        /// </summary>
        protected IAttribute _StateAttributeLocalModeForced { get; private set; }

        /// <summary>
        /// Gets the ForcedLocal state.
        /// </summary>
        protected IAttribute _StateAttributeForcedLocal { get; private set; }

        /// <summary>
        /// Gets the CurrentInjection state.
        /// </summary>
        protected IAttribute _StateAttributeCurrentInjection { get; private set; }

        /// <summary>
        /// Gets the OperationEnabled state.
        /// </summary>
        protected IAttribute StateAttributeOperationEnabled { get; private set; }

        /// <summary>
        /// Gets the Fault state.
        /// </summary>
        protected IAttribute _StateAttributeFault { get; private set; }

        /// <summary>
        /// Gets the FaultResetAllowed state.
        /// </summary>
        protected IAttribute _StateAttributeFaultResetAllowed { get; private set; }

        /// <summary>
        /// Gets the LocalStop state.
        /// </summary>
        protected IAttribute _StateAttributeLocalStop { get; private set; }

        /// <summary>
        /// Gets the IsConnected state: whether the device is connected.
        /// </summary>
        protected IAttribute StateIsConnected { get; private set; }

        /// <summary>
        /// Gets the Running state: whether the synchronization is started.
        /// </summary>
        protected IAttribute StateRunning { get; private set; }

        /// <summary>
        /// Gets the command panel's local forced state.
        /// </summary>
        protected IAttribute _CommandPanelLocalForcedAttribute { get; private set; }

        /// <summary>
        /// Gets the command panel's local stop state.
        /// </summary>
        protected IAttribute _CommandPanelLocalStopAttribute { get; private set; }

        /// <summary>
        /// Gets the command panel's operation state.
        /// </summary>
        protected IAttribute CommandPanelOperationAttribute { get; private set; }

        /// <summary>
        /// Gets the command panel's reset allowed state.
        /// </summary>
        protected IAttribute _CommandPanelResetAllowedAttribute { get; private set; }
        #endregion Properties

        #region Methods

        #region Public Methods

        /// <summary>
        /// Starts the synchronization: one pass a second.
        /// </summary>
        public void Start()
        {
            StartSynchronization();
        }

        /// <summary>
        /// Ends the synchronization.
        /// </summary>
        public void Stop()
        {
            EndSynchronization();
        }

        /// <summary>
        /// Runs one pass: <see cref="BeforeUpdate"/>, <see cref="UpdateStates"/>, each state computation manager in
        /// the order added followed by <see cref="AfterSynchronize"/>, then the multi-configuration, channel
        /// activation and monitoring I/O uploads. A pass with the device connected ends the first synchronization.
        /// </summary>
        /// <returns>The result of <see cref="UpdateStates"/>.</returns>
        public bool Synchronize()
        {
            lock (synchronizationLock)
            {
                BeforeUpdate();
                bool success = UpdateStates();
                foreach (IStateComputationManager stateComputationManager in stateComputationManagers)
                {
                    stateComputationManager.ComputeStates();
                    AfterSynchronize(stateComputationManager.Id);
                }

                UpdateMultiConfigurationStates();
                UpdateChannelActivationParameters();
                UpdateMonitoringIOStates();
                if (StateIsConnected.AsBoolean())
                {
                    IsFirstSynchronization = false;
                }

                return success;
            }
        }
        #endregion Public Methods

        #region Initialization Methods

        /// <summary>
        /// Adds a state descriptor.
        /// </summary>
        /// <param name="stateDescriptor">The state descriptor.</param>
        /// <returns>false when a descriptor of the same identifier is already added.</returns>
        protected bool AddStateDescriptor(StateDescriptor stateDescriptor)
        {
            if (stateDescriptors.Exists(added => added.Id == stateDescriptor.Id))
            {
                return false;
            }

            stateDescriptors.Add(stateDescriptor);
            return true;
        }

        /// <summary>
        /// Adds a state computation manager, run on each pass after the state descriptors.
        /// </summary>
        /// <param name="stateComputationManager">The state computation manager.</param>
        protected void AddStateComputationManager(IStateComputationManager stateComputationManager)
        {
            stateComputationManagers.Add(stateComputationManager);
        }

        /// <summary>
        /// Resolves the state attributes and sets the state descriptors.
        /// </summary>
        protected void InitializeSynchronization()
        {
            _StateAttributeLocalModeForced = ElementPath.GetExistingAttribute(_StateFullPathLocalModeForced, kernel);
            _StateAttributeForcedLocal = ElementPath.GetExistingAttribute(GetStateFullPath("ForcedLocal"), kernel);
            _StateAttributeCurrentInjection = ElementPath.GetExistingAttribute(_StateFullPathCurrentInjection, kernel);
            StateAttributeOperationEnabled = ElementPath.GetExistingAttribute(StateFullPathOperationEnabled, kernel);
            _StateAttributeFault = ElementPath.GetExistingAttribute(_StateFullPathFault, kernel);
            _StateAttributeFaultResetAllowed = ElementPath.GetExistingAttribute(_StateFullPathFaultResetAllowed, kernel);
            _StateAttributeLocalStop = ElementPath.GetExistingAttribute(_StateFullPathLocalStop, kernel);
            StateIsConnected = ElementPath.GetExistingAttribute(GetStateFullPath("IsConnected"), kernel);
            StateRunning = ElementPath.GetExistingAttribute(GetStateFullPath("Running"), kernel);
            _CommandPanelLocalForcedAttribute = GetCommandPanelAttribute("State_LocalForced");
            _CommandPanelLocalStopAttribute = GetCommandPanelAttribute("State_LocalStop");
            CommandPanelOperationAttribute = GetCommandPanelAttribute("State_Operation");
            _CommandPanelResetAllowedAttribute = GetCommandPanelAttribute("State_ResetAllowed");

            if (!SetStateDescriptors())
            {
                _Logger.Error("Some state descriptors could not be added");
            }
        }

        /// <summary>
        /// Sets the state descriptors with <see cref="AddStateDescriptor"/>.
        /// </summary>
        /// <returns>true when every descriptor was added.</returns>
        protected abstract bool SetStateDescriptors();
        #endregion Initialization Methods

        #region Service Life Cycle Methods

        /// <summary>
        /// Starts the synchronization: the Running state is true and a timer runs one pass a second.
        /// </summary>
        protected virtual void StartSynchronization()
        {
            StateRunning.ChangeFrom(this, true);
            synchronizationTimer = new Timer(state => Synchronize(), null, _SynchronizationPeriod, _SynchronizationPeriod);
        }

        /// <summary>
        /// Ends the synchronization: the timer is gone, once its pass in progress has ended, and the Running state is
        /// false.
        /// </summary>
        protected virtual void EndSynchronization()
        {
            synchronizationTimer?.DisposeAsync().AsTask().Wait();
            synchronizationTimer = null;
            StateRunning.ChangeFrom(this, false);
        }
        #endregion Service Life Cycle Methods

        #region Pass Methods

        /// <summary>
        /// Runs first in a pass: the IsConnected state follows the device's connection.
        /// </summary>
        protected virtual void BeforeUpdate()
        {
            StateIsConnected.ChangeFrom(this, !string.IsNullOrEmpty(ServiceTools.ConnectionId));
        }

        /// <summary>
        /// Reads the source parameters of all state descriptors, each once, and sets each descriptor's state.
        /// </summary>
        /// <returns>true when every state could be computed; false when a source value is missing, that state then kept.</returns>
        protected virtual bool UpdateStates()
        {
            List<string> sourceParameterIds = new List<string>();
            foreach (StateDescriptor stateDescriptor in stateDescriptors)
            {
                foreach (string sourceParameterId in stateDescriptor.SourceParameterIds)
                {
                    if (!sourceParameterIds.Contains(sourceParameterId))
                    {
                        sourceParameterIds.Add(sourceParameterId);
                    }
                }
            }

            IDictionary<string, object> values = UploadSourceValues(sourceParameterIds);
            bool success = true;
            foreach (StateDescriptor stateDescriptor in stateDescriptors)
            {
                success &= stateDescriptor.UpdateState(values);
            }

            return success;
        }

        /// <summary>
        /// Reads source parameters from the device.
        /// </summary>
        /// <param name="parameterIds">The identifiers of the parameters.</param>
        /// <returns>The values read, by parameter identifier.</returns>
        protected abstract IDictionary<string, object> UploadSourceValues(IList<string> parameterIds);

        /// <summary>
        /// Runs after a state computation manager computed.
        /// </summary>
        /// <param name="stateManagerId">The identifier of the manager.</param>
        protected abstract void AfterSynchronize(string stateManagerId);

        /// <summary>
        /// Uploads the multi-configuration parameters.
        /// </summary>
        protected abstract void UpdateMultiConfigurationStates();

        /// <summary>
        /// Uploads the channel activation parameters.
        /// </summary>
        protected abstract void UpdateChannelActivationParameters();

        /// <summary>
        /// Uploads the monitoring I/O parameters.
        /// </summary>
        protected abstract void UpdateMonitoringIOStates();
        #endregion Pass Methods

        #region Private Methods

        /// <summary>
        /// Gets the full path of a state's attribute.
        /// </summary>
        /// <param name="stateId">The identifier of the state.</param>
        /// <returns>The full path.</returns>
        private string GetStateFullPath(string stateId)
        {
            return ElementPath._CreatePathFromNodes(stateParametersManagerId, _StatesRelativePath,
                ElementPath._CreateNode("PRM", stateId), ElementPath._CreateNode("ATB", _StateAttributeId));
        }

        /// <summary>
        /// Gets the attribute of a command panel state.
        /// </summary>
        /// <param name="commandStateId">The identifier of the command panel state.</param>
        /// <returns>The attribute.</returns>
        private IAttribute GetCommandPanelAttribute(string commandStateId)
        {
            return ElementPath.GetExistingAttribute(ElementPath._CreatePathFromNodes(stateParametersManagerId, _CommandPanelRelativePath,
                ElementPath._CreateNode("PRM", commandStateId), ElementPath._CreateNode("ATB", _CommandPanelAttributeId)), kernel);
        }
        #endregion Private Methods

        #endregion Methods
    }
}
