using System.Collections.Generic;

using ArchitectureLayer.Architecture;

namespace ATV71Dtm.Drive.DeviceServices.Common.StatesSynchronization
{
    /// <summary>
    /// A boolean state taken from a 16 bit register: the given state where the masked value is the validation
    /// value, its negation otherwise.
    /// </summary>
    public class StateDescriptorUIn16And : StateDescriptor
    {
        #region Fields

        /// <summary>
        /// The full path of the source parameter.
        /// </summary>
        private readonly string sourceParameterFullPath;

        /// <summary>
        /// The mask applied to the source value.
        /// </summary>
        private readonly ushort mask;

        /// <summary>
        /// The masked value that gives <see cref="state"/>.
        /// </summary>
        private readonly ushort validationValue;

        /// <summary>
        /// The state where the masked value is the validation value.
        /// </summary>
        private readonly bool state;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Creates the descriptor.
        /// </summary>
        /// <param name="id">The identifier of the state.</param>
        /// <param name="sourceParameterFullPath">The full path of the source parameter.</param>
        /// <param name="stateFullPath">The full path of the state's attribute.</param>
        /// <param name="mask">The mask applied to the source value.</param>
        /// <param name="validationValue">The masked value that gives <paramref name="state"/>.</param>
        /// <param name="state">The state where the masked value is the validation value.</param>
        /// <param name="kernel">The kernel that holds the parameters managers.</param>
        public StateDescriptorUIn16And(string id, string sourceParameterFullPath, string stateFullPath, ushort mask, ushort validationValue, bool state, IKernel kernel)
            : base(id, stateFullPath, kernel)
        {
            this.sourceParameterFullPath = sourceParameterFullPath;
            this.mask = mask;
            this.validationValue = validationValue;
            this.state = state;
            sourceParameterFullPaths.Add(new KeyValuePair<string, string>(sourceParameterFullPath, sourceParameterFullPath));
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Computes the state.
        /// </summary>
        /// <param name="sourceValues">The value of the source parameter, a boxed ushort.</param>
        /// <returns>The state where the masked value is the validation value, its negation otherwise.</returns>
        protected override object ComputeState(IDictionary<string, object> sourceValues)
        {
            return ((ushort)sourceValues[sourceParameterFullPath] & mask) == validationValue ? state : !state;
        }
        #endregion Methods
    }
}
