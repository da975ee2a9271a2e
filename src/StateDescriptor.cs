using System.Collections.Generic;
using System.Linq;

using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace ATV71Dtm.Drive.DeviceServices.Common.StatesSynchronization
{
    /// <summary>
    /// Describes a state: the source parameters it is computed from and the attribute it is written to.
    /// </summary>
    public abstract class StateDescriptor
    {
        #region Fields

        /// <summary>
        /// The source parameters: the key under which each value is computed, and the parameter's full path.
        /// </summary>
        protected readonly List<KeyValuePair<string, string>> sourceParameterFullPaths = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// The attribute of the state.
        /// </summary>
        private readonly IAttribute stateAttribute;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Creates a state descriptor.
        /// </summary>
        /// <param name="id">The identifier of the state.</param>
        /// <param name="stateFullPath">The full path of the state's attribute.</param>
        /// <param name="kernel">The kernel that holds the parameters managers.</param>
        protected StateDescriptor(string id, string stateFullPath, IKernel kernel)
        {
            Id = id;
            stateAttribute = ElementPath.GetExistingAttribute(stateFullPath, kernel);
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the identifier of the state.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the identifiers of the source parameters, the last nodes of their paths.
        /// </summary>
        public IEnumerable<string> SourceParameterIds
        {
            get { return sourceParameterFullPaths.Select(source => _GetParameterId(source.Value)); }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Sets the state from the values of its source parameters.
        /// </summary>
        /// <param name="values">The values read, by parameter identifier.</param>
        /// <returns>true when the state was set; false when a source value is missing, the state then kept.</returns>
        public bool UpdateState(IDictionary<string, object> values)
        {
            Dictionary<string, object> sourceValues = new Dictionary<string, object>();
            foreach (KeyValuePair<string, string> source in sourceParameterFullPaths)
            {
                object value;
                if (!values.TryGetValue(_GetParameterId(source.Value), out value))
                {
                    return false;
                }

                sourceValues[source.Key] = value;
            }

            return stateAttribute.ChangeFrom(this, ComputeState(sourceValues));
        }

        /// <summary>
        /// Computes the state.
        /// </summary>
        /// <param name="sourceValues">The values of the source parameters, by their keys.</param>
        /// <returns>The state.</returns>
        protected abstract object ComputeState(IDictionary<string, object> sourceValues);

        /// <summary>
        /// Gets the identifier of a parameter from its full path.
        /// </summary>
        /// <param name="parameterFullPath">The full path, ending with "PRM#id".</param>
        /// <returns>The identifier.</returns>
        private static string _GetParameterId(string parameterFullPath)
        {
            return parameterFullPath.Substring(parameterFullPath.LastIndexOf('#') + 1);
        }
        #endregion Methods
    }
}
