using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ATV71Dtm.Drive.DeviceServices.Common.Tools.ParametersManager
{
    /// <summary>
    /// Resolves parameters and attributes by their full paths, starting from the parameters manager's id.
    /// </summary>
    public class ParametersManagerTools
    {
        #region Fields

        /// <summary>
        /// The kernel that holds the parameters manager bricks.
        /// </summary>
        private readonly IKernel kernel;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Creates the tools for the parameters managers of a kernel.
        /// </summary>
        /// <param name="kernel">The kernel that holds the parameters manager bricks.</param>
        public ParametersManagerTools(IKernel kernel)
        {
            this.kernel = kernel;
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Gets a parameter by its full path.
        /// </summary>
        /// <param name="parameterFullPath">The full path: "&lt;manager id&gt;|MDL#..|CFG#..|PRM#..".</param>
        /// <returns>The parameter, or null where there is none.</returns>
        public IParameter GetParameter(string parameterFullPath)
        {
            string[] nodes = parameterFullPath.Split('|');
            if (nodes.Length != 4)
            {
                return null;
            }

            ParametersManagerBrick parametersManagerBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(nodes[0]);
            IParameterModel model = parametersManagerBrick?.parameterManagerPort.GetModel(_GetNodeId(nodes[1]));
            IConfiguration configuration = model?.GetConfiguration(_GetNodeId(nodes[2]));
            return configuration?.GetParameter(_GetNodeId(nodes[3]));
        }

        /// <summary>
        /// Gets the attribute at a full path.
        /// </summary>
        /// <param name="kernel">The kernel that holds the parameters manager brick.</param>
        /// <param name="attributeFullPath">The full path: "&lt;manager id&gt;|MDL#..|CFG#..|PRM#..|ATB#..".</param>
        /// <returns>The attribute; an exception names the path where there is none.</returns>
        public static IAttribute _GetExistingAttribute(IKernel kernel, string attributeFullPath)
        {
            return ElementPath.GetExistingAttribute(attributeFullPath, kernel);
        }

        /// <summary>
        /// Gets the identifier of the element that a path node names.
        /// </summary>
        /// <param name="node">The node: "type#id".</param>
        /// <returns>The identifier.</returns>
        private static string _GetNodeId(string node)
        {
            return node.Substring(node.IndexOf('#') + 1);
        }
        #endregion Methods
    }
}
