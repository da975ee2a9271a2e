using System.Collections.Generic;

using ArchitectureLayer.Architecture;

namespace ATV71Dtm.Drive.DeviceServices.Common.StatesSynchronization
{
    /// <summary>
    /// Copies the value of a source parameter to a target attribute.
    /// </summary>
    public class StateDescriptorSet : StateDescriptor
    {
        #region Fields

        /// <summary>
        /// The full path of the source parameter.
        /// </summary>
        private readonly string sourceParameterFullPath;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Creates the descriptor.
        /// </summary>
        /// <param name="id">The identifier of the state.</param>
        /// <param name="sourceParameterFullPath">The full path of the source parameter.</param>
        /// <param name="targetAttributeFullPath">The full path of the target attribute.</param>
        /// <param name="kernel">The kernel that holds the parameters managers.</param>
        public StateDescriptorSet(string id, string sourceParameterFullPath, string targetAttributeFullPath, IKernel kernel)
            : base(id, targetAttributeFullPath, kernel)
        {
            this.sourceParameterFullPath = sourceParameterFullPath;
            sourceParameterFullPaths.Add(new KeyValuePair<string, string>(sourceParameterFullPath, sourceParameterFullPath));
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Gives the source value.
        /// </summary>
        /// <param name="sourceValues">The value of the source parameter.</param>
        /// <returns>The source value.</returns>
        protected override object ComputeState(IDictionary<string, object> sourceValues)
        {
            return sourceValues[sourceParameterFullPath];
        }
        #endregion Methods
    }
}
