// Stand-in for the device module framework's parameters managers (the maker's host program, which can't be had
// here): one manager brick a manager id, holding the parameter models that it loads from the models file, and the
// paths that reach an attribute: "<manager id>|MDL#<model>|CFG#<configuration>|PRM#<parameter>|ATB#<attribute>".
using System;
using System.Collections.Generic;
using System.IO;

using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Architecture
{
    /// <summary>
    /// A parameters manager: the parameter models of one manager id.
    /// </summary>
    public interface IParametersManager
    {
        /// <summary>
        /// Gets the identifier of the parameters manager.
        /// </summary>
        string PMId { get; }

        /// <summary>
        /// Gets a parameter model.
        /// </summary>
        /// <param name="id">The identifier of the model.</param>
        /// <returns>The model, or null where there is none.</returns>
        IParameterModel GetModel(string id);

        /// <summary>
        /// Gets an attribute by its path in the manager.
        /// </summary>
        /// <param name="path">The path: "MDL#..|CFG#..|PRM#..|ATB#..".</param>
        /// <returns>The attribute, or null where there is none.</returns>
        IAttribute GetAttribute(string path);
    }

    /// <summary>
    /// The brick of a parameters manager, registered with the kernel under the manager's id.
    /// </summary>
    public class ParametersManagerBrick : IBrick
    {
        /// <summary>
        /// The port through which the parameters manager is reached.
        /// </summary>
        public readonly IParametersManager parameterManagerPort;

        /// <summary>
        /// Creates the brick of a parameters manager.
        /// </summary>
        /// <param name="parametersManager">The parameters manager.</param>
        /// <param name="kernel">The kernel that holds the brick.</param>
        public ParametersManagerBrick(IParametersManager parametersManager, IKernel kernel)
        {
            parameterManagerPort = parametersManager;
            Kernel = kernel;
        }

        /// <summary>
        /// Gets the identifier of the brick, the one of its parameters manager.
        /// </summary>
        public string Id
        {
            get { return parameterManagerPort.PMId; }
        }

        /// <summary>
        /// Gets the kernel that holds the brick.
        /// </summary>
        public IKernel Kernel { get; }

        /// <summary>
        /// Loads a models file, one line an attribute ("full path=value"), into one parameters manager brick a
        /// manager id, registered with the kernel.
        /// </summary>
        /// <param name="modelsFilePath">The path of the models file.</param>
        /// <param name="kernel">The kernel that the bricks are registered with.</param>
        /// <returns>The full paths of the attributes loaded, in the order of the file.</returns>
        public static IList<string> _LoadModels(string modelsFilePath, Kernel kernel)
        {
            List<string> attributeFullPaths = new List<string>();
            foreach (string line in File.ReadAllLines(modelsFilePath))
            {
                int separator = line.IndexOf('=');
                if (separator < 0)
                {
                    continue;
                }

                string attributeFullPath = line.Substring(0, separator);
                string[] nodes = attributeFullPath.Split('|');
                ParametersManagerBrick brick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(nodes[0]);
                if (brick == null)
                {
                    brick = new ParametersManagerBrick(new ParametersManagerPort(nodes[0]), kernel);
                    kernel.ElementsProvider.AddElement(nodes[0], brick);
                }

                ((ParametersManagerPort)brick.parameterManagerPort).AddAttribute(nodes, line.Substring(separator + 1));
                attributeFullPaths.Add(attributeFullPath);
            }

            return attributeFullPaths;
        }
    }

    /// <summary>
    /// The parameters manager that a brick loads.
    /// </summary>
    public class ParametersManagerPort : IParametersManager
    {
        /// <summary>
        /// The models by identifier.
        /// </summary>
        private readonly Dictionary<string, ParameterModel> models = new Dictionary<string, ParameterModel>();

        /// <summary>
        /// Creates an empty parameters manager.
        /// </summary>
        /// <param name="pmId">The identifier of the parameters manager.</param>
        public ParametersManagerPort(string pmId)
        {
            PMId = pmId;
        }

        /// <summary>
        /// Gets the identifier of the parameters manager.
        /// </summary>
        public string PMId { get; }

        /// <summary>
        /// Gets a parameter model.
        /// </summary>
        /// <param name="id">The identifier of the model.</param>
        /// <returns>The model, or null where there is none.</returns>
        public IParameterModel GetModel(string id)
        {
            ParameterModel model;
            return models.TryGetValue(id, out model) ? model : null;
        }

        /// <summary>
        /// Gets an attribute by its path in the manager.
        /// </summary>
        /// <param name="path">The path: "MDL#..|CFG#..|PRM#..|ATB#..".</param>
        /// <returns>The attribute, or null where there is none.</returns>
        public IAttribute GetAttribute(string path)
        {
            string[] nodes = path.Split('|');
            if (nodes.Length != 4)
            {
                return null;
            }

            return GetModel(ElementPath._GetNodeId(nodes[0]))?.GetConfiguration(ElementPath._GetNodeId(nodes[1]))?
                .GetParameter(ElementPath._GetNodeId(nodes[2]))?.GetAttribute(ElementPath._GetNodeId(nodes[3]));
        }

        /// <summary>
        /// Adds an attribute, and the model, configuration and parameter that hold it where they are new.
        /// </summary>
        /// <param name="nodes">The nodes of the attribute's full path, the manager's id first.</param>
        /// <param name="value">The value of the attribute.</param>
        internal void AddAttribute(string[] nodes, string value)
        {
            string modelId = ElementPath._GetNodeId(nodes[1]);
            ParameterModel model;
            if (!models.TryGetValue(modelId, out model))
            {
                model = new ParameterModel();
                models.Add(modelId, model);
            }

            model.AddAttribute(ElementPath._GetNodeId(nodes[2]), ElementPath._GetNodeId(nodes[3]), ElementPath._GetNodeId(nodes[4]), value);
        }
    }

    /// <summary>
    /// Builds and follows the paths of the elements of the parameters managers.
    /// </summary>
    public static class ElementPath
    {
        /// <summary>
        /// Creates a node of a path.
        /// </summary>
        /// <param name="type">The type of the node: MDL, CFG, PRM or ATB.</param>
        /// <param name="id">The identifier of the element.</param>
        /// <returns>"type#id".</returns>
        public static string _CreateNode(string type, string id)
        {
            return type + "#" + id;
        }

        /// <summary>
        /// Joins nodes, or paths, into one path.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        /// <returns>The nodes joined with '|'.</returns>
        public static string _CreatePathFromNodes(params string[] nodes)
        {
            return string.Join("|", nodes);
        }

        /// <summary>
        /// Gets the attribute at a full path.
        /// </summary>
        /// <param name="fullPath">The full path: the parameters manager's id, then "MDL#..|CFG#..|PRM#..|ATB#..".</param>
        /// <param name="kernel">The kernel that holds the parameters manager brick.</param>
        /// <returns>The attribute.</returns>
        /// <exception cref="ArgumentException">Where nothing is at the path.</exception>
        public static IAttribute GetExistingAttribute(string fullPath, IKernel kernel)
        {
            int separator = fullPath.IndexOf('|');
            ParametersManagerBrick brick = separator < 0 ? null : kernel.ElementsProvider.GetElement<ParametersManagerBrick>(fullPath.Substring(0, separator));
            IAttribute attribute = brick?.parameterManagerPort.GetAttribute(fullPath.Substring(separator + 1));
            if (attribute == null)
            {
                throw new ArgumentException("No attribute at " + fullPath, nameof(fullPath));
            }

            return attribute;
        }

        /// <summary>
        /// Gets the identifier of the element that a node names.
        /// </summary>
        /// <param name="node">The node: "type#id".</param>
        /// <returns>The identifier.</returns>
        internal static string _GetNodeId(string node)
        {
            return node.Substring(node.IndexOf('#') + 1);
        }
    }
}
