using System.Collections.Generic;

using ArchitectureLayer.Architecture;

namespace ATV71Dtm.Drive.DeviceServices.Common.StatesSynchronization
{
    /// <summary>
    /// A state computed from several source parameters by a computation.
    /// </summary>
    public class StateDescriptorGeneric : StateDescriptor
    {
        #region Nested types

        /// <summary>
        /// Computes a state from the values of its source parameters.
        /// </summary>
        public interface IComputation
        {
            /// <summary>
            /// Computes the state.
            /// </summary>
            /// <param name="untypedValues">The values of the source parameters, by the keys given to <see cref="SetSourceParameterFullPathes"/>.</param>
            /// <returns>The state.</returns>
            object ComputeState(IDictionary<string, object> untypedValues);
        }
        #endregion Nested types

        #region Fields

        /// <summary>
        /// The computation of the state.
        /// </summary>
        private readonly IComputation computation;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Creates the descriptor.
        /// </summary>
        /// <param name="id">The identifier of the state.</param>
        /// <param name="stateFullPath">The full path of the state's attribute.</param>
        /// <param name="computation">The computation of the state.</param>
        /// <param name="kernel">The kernel that holds the parameters managers.</param>
        public StateDescriptorGeneric(string id, string stateFullPath, IComputation computation, IKernel kernel)
            : base(id, stateFullPath, kernel)
        {
            this.computation = computation;
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Sets the source parameters.
        /// </summary>
        /// <param name="sourceParameterFullPathes">Each the key under which the computation gets the value, and the parameter's full path.</param>
        public void SetSourceParameterFullPathes(params KeyValuePair<string, string>[] sourceParameterFullPathes)
        {
            sourceParameterFullPaths.Clear();
            sourceParameterFullPaths.AddRange(sourceParameterFullPathes);
        }

        /// <summary>
        /// Computes the state with the computation.
        /// </summary>
        /// <param name="sourceValues">The values of the source parameters, by their keys.</param>
        /// <returns>The state.</returns>
        protected override object ComputeState(IDictionary<string, object> sourceValues)
        {
            return computation.ComputeState(sourceValues);
        }
        #endregion Methods
    }
}
