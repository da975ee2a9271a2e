// Stand-in for the device module framework's architecture layer (the maker's host program, which can't be had
// here): the service base class, the attribute that marks a default service, the bricks and the kernel that
// hands them out. Only the members that the project calls are here.
using System;
using System.Collections.Generic;

namespace ArchitectureLayer.Architecture.Attributes
{
    /// <summary>
    /// Marks the service that the host creates by default for a brick.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultServiceAttribute : Attribute
    {
        /// <summary>
        /// Creates the attribute.
        /// </summary>
        /// <param name="isDefault">Whether the marked service is the default one.</param>
        public DefaultServiceAttribute(bool isDefault)
        {
            IsDefault = isDefault;
        }

        /// <summary>
        /// Gets whether the marked service is the default one.
        /// </summary>
        public bool IsDefault { get; }
    }
}

namespace ArchitectureLayer.Services
{
    /// <summary>
    /// The base class of the services that the host creates for a brick.
    /// </summary>
    public abstract class Service
    {
        /// <summary>
        /// Called by the host before the service is executed.
        /// </summary>
        /// <returns>true when the service can be executed.</returns>
        public virtual bool BeforeExecute()
        {
            return true;
        }
    }
}

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// A brick: an element of the host, known to its kernel by its identifier.
    /// </summary>
    public interface IBrick
    {
        /// <summary>
        /// Gets the identifier of the brick.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the kernel that holds the brick.
        /// </summary>
        IKernel Kernel { get; }
    }

    /// <summary>
    /// The kernel of the host.
    /// </summary>
    public interface IKernel
    {
        /// <summary>
        /// Gets the provider of the elements registered with the kernel.
        /// </summary>
        ElementsProvider ElementsProvider { get; }
    }

    /// <summary>
    /// The host's kernel.
    /// </summary>
    public class Kernel : IKernel
    {
        /// <summary>
        /// Gets the provider of the elements registered with the kernel.
        /// </summary>
        public ElementsProvider ElementsProvider { get; } = new ElementsProvider();
    }

    /// <summary>
    /// Hands out the elements registered with the kernel by identifier.
    /// </summary>
    public class ElementsProvider
    {
        /// <summary>
        /// The registered elements by identifier.
        /// </summary>
        private readonly Dictionary<string, object> elements = new Dictionary<string, object>();

        /// <summary>
        /// Registers an element.
        /// </summary>
        /// <param name="id">The identifier of the element.</param>
        /// <param name="element">The element.</param>
        public void AddElement(string id, object element)
        {
            elements.Add(id, element);
        }

        /// <summary>
        /// Gets a registered element.
        /// </summary>
        /// <typeparam name="T">The expected type of the element.</typeparam>
        /// <param name="id">The identifier of the element.</param>
        /// <returns>The element, or the default of <typeparamref name="T"/> where none of that type is registered under the identifier.</returns>
        public T GetElement<T>(string id)
        {
            object element;
            return elements.TryGetValue(id, out element) && element is T ? (T)element : default(T);
        }
    }
}
