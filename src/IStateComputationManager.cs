namespace ATV71Dtm.Drive.DeviceServices.Common.StatesSynchronization
{
    /// <summary>
    /// Computes states of its own on each synchronization pass, after the state descriptors.
    /// </summary>
    public interface IStateComputationManager
    {
        /// <summary>
        /// Gets the identifier of the manager.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Computes the manager's states.
        /// </summary>
        void ComputeStates();
    }
}
