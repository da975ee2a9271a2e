// Stand-in for the device module framework's valorizations (the maker's host program, which can't be had here):
// the parameter models that a parameters manager holds, their configurations, parameters and attributes.
using System;
using System.Collections.Generic;
using System.Globalization;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations
{
    /// <summary>
    /// A parameter model: configurations of parameters.
    /// </summary>
    public interface IParameterModel
    {
        /// <summary>
        /// Gets a configuration.
        /// </summary>
        /// <param name="id">The identifier of the configuration.</param>
        /// <returns>The configuration, or null where there is none.</returns>
        IConfiguration GetConfiguration(string id);
    }

    /// <summary>
    /// A configuration: parameters in order.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Gets the parameters of the configuration, in order.
        /// </summary>
        IEnumerable<IParameter> Parameters { get; }

        /// <summary>
        /// Gets a parameter.
        /// </summary>
        /// <param name="id">The identifier of the parameter.</param>
        /// <returns>The parameter, or null where there is none.</returns>
        IParameter GetParameter(string id);
    }

    /// <summary>
    /// The parameter model that a parameters manager loads.
    /// </summary>
    public class ParameterModel : IParameterModel
    {
        /// <summary>
        /// The configurations by identifier.
        /// </summary>
        private readonly Dictionary<string, Configuration> configurations = new Dictionary<string, Configuration>();

        /// <summary>
        /// Gets a configuration.
        /// </summary>
        /// <param name="id">The identifier of the configuration.</param>
        /// <returns>The configuration, or null where there is none.</returns>
        public IConfiguration GetConfiguration(string id)
        {
            Configuration configuration;
            return configurations.TryGetValue(id, out configuration) ? configuration : null;
        }

        /// <summary>
        /// Adds an attribute, and the configuration and parameter that hold it where they are new.
        /// </summary>
        /// <param name="configurationId">The identifier of the configuration.</param>
        /// <param name="parameterId">The identifier of the parameter.</param>
        /// <param name="attributeId">The identifier of the attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        internal void AddAttribute(string configurationId, string parameterId, string attributeId, object value)
        {
            Configuration configuration;
            if (!configurations.TryGetValue(configurationId, out configuration))
            {
                configuration = new Configuration();
                configurations.Add(configurationId, configuration);
            }

            configuration.AddAttribute(parameterId, attributeId, value);
        }
    }

    /// <summary>
    /// A configuration of a loaded parameter model.
    /// </summary>
    public class Configuration : IConfiguration
    {
        /// <summary>
        /// The parameters, in order.
        /// </summary>
        private readonly List<Parameter> parameters = new List<Parameter>();

        /// <summary>
        /// Gets the parameters of the configuration, in order.
        /// </summary>
        public IEnumerable<IParameter> Parameters
        {
            get { return parameters; }
        }

        /// <summary>
        /// Gets a parameter.
        /// </summary>
        /// <param name="id">The identifier of the parameter.</param>
        /// <returns>The parameter, or null where there is none.</returns>
        public IParameter GetParameter(string id)
        {
            return parameters.Find(parameter => parameter.Id == id);
        }

        /// <summary>
        /// Adds an attribute, and the parameter that holds it where it is new.
        /// </summary>
        /// <param name="parameterId">The identifier of the parameter.</param>
        /// <param name="attributeId">The identifier of the attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        internal void AddAttribute(string parameterId, string attributeId, object value)
        {
            Parameter parameter = parameters.Find(candidate => candidate.Id == parameterId);
            if (parameter == null)
            {
                parameter = new Parameter(parameterId);
                parameters.Add(parameter);
            }

            parameter.AddAttribute(attributeId, value);
        }
    }
}

namespace ParametersManager.Valorizations.Parameters
{
    /// <summary>
    /// A parameter: attributes by identifier.
    /// </summary>
    public interface IParameter
    {
        /// <summary>
        /// Gets the identifier of the parameter.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets an attribute.
        /// </summary>
        /// <param name="id">The identifier of the attribute.</param>
        /// <returns>The attribute, or null where there is none.</returns>
        IAttribute GetAttribute(string id);
    }

    /// <summary>
    /// A parameter of a loaded configuration.
    /// </summary>
    public class Parameter : IParameter
    {
        /// <summary>
        /// The attributes by identifier.
        /// </summary>
        private readonly Dictionary<string, ParameterAttribute> attributes = new Dictionary<string, ParameterAttribute>();

        /// <summary>
        /// Creates a parameter without attributes.
        /// </summary>
        /// <param name="id">The identifier of the parameter.</param>
        public Parameter(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Gets the identifier of the parameter.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets an attribute.
        /// </summary>
        /// <param name="id">The identifier of the attribute.</param>
        /// <returns>The attribute, or null where there is none.</returns>
        public IAttribute GetAttribute(string id)
        {
            ParameterAttribute attribute;
            return attributes.TryGetValue(id, out attribute) ? attribute : null;
        }

        /// <summary>
        /// Adds an attribute.
        /// </summary>
        /// <param name="id">The identifier of the attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        internal void AddAttribute(string id, object value)
        {
            attributes.Add(id, new ParameterAttribute(this, value));
        }
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// Handles the change of an attribute's value.
    /// </summary>
    /// <param name="sender">The one who changed the value.</param>
    /// <param name="attribute">The attribute, holding the new value.</param>
    public delegate void AttributeValueChangedEventHandler(object sender, IAttribute attribute);

    /// <summary>
    /// An attribute of a parameter: one value of any type.
    /// </summary>
    public interface IAttribute
    {
        /// <summary>
        /// Raised when the value changes.
        /// </summary>
        event AttributeValueChangedEventHandler ValueChanged;

        /// <summary>
        /// Gets the parameter that holds the attribute.
        /// </summary>
        IParameter Parent { get; }

        /// <summary>
        /// Gets the value as it is held.
        /// </summary>
        /// <returns>The value.</returns>
        object AsObject();

        /// <summary>
        /// Gets the value as a boolean.
        /// </summary>
        /// <returns>The boolean, "True" or "False" text, or number other than zero.</returns>
        bool AsBoolean();

        /// <summary>
        /// Gets the value as text.
        /// </summary>
        /// <returns>The label of the value where the parameter has an enumeration, else the value as invariant text.</returns>
        string AsString();

        /// <summary>
        /// Changes the value.
        /// </summary>
        /// <param name="sender">The one who changes the value.</param>
        /// <param name="value">The new value.</param>
        /// <returns>true when the value is stored.</returns>
        bool ChangeFrom(object sender, object value);

        /// <summary>
        /// Changes the value to a text.
        /// </summary>
        /// <param name="sender">The one who changes the value.</param>
        /// <param name="value">The new value.</param>
        /// <returns>true when the value is stored.</returns>
        bool ChangeFromString(object sender, string value);
    }

    /// <summary>
    /// An attribute of a loaded parameter.
    /// </summary>
    public class ParameterAttribute : IAttribute
    {
        /// <summary>
        /// The identifier of the attribute that holds a parameter's enumeration: "code:LABEL;code:LABEL".
        /// </summary>
        private const string _EnumerationAttributeId = "Enumeration";

        /// <summary>
        /// The value.
        /// </summary>
        private object value;

        /// <summary>
        /// Creates an attribute.
        /// </summary>
        /// <param name="parent">The parameter that holds the attribute.</param>
        /// <param name="value">The value.</param>
        public ParameterAttribute(IParameter parent, object value)
        {
            Parent = parent;
            this.value = value;
        }

        /// <summary>
        /// Raised when the value changes.
        /// </summary>
        public event AttributeValueChangedEventHandler ValueChanged;

        /// <summary>
        /// Gets the parameter that holds the attribute.
        /// </summary>
        public IParameter Parent { get; }

        /// <summary>
        /// Gets the value as it is held.
        /// </summary>
        /// <returns>The value.</returns>
        public object AsObject()
        {
            return value;
        }

        /// <summary>
        /// Gets the value as a boolean.
        /// </summary>
        /// <returns>The boolean, "True" or "False" text, or number other than zero.</returns>
        public bool AsBoolean()
        {
            if (value is bool)
            {
                return (bool)value;
            }

            string text = _ToInvariantText(value);
            bool boolean;
            double number;
            if (bool.TryParse(text, out boolean))
            {
                return boolean;
            }

            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) && number != 0;
        }

        /// <summary>
        /// Gets the value as text.
        /// </summary>
        /// <returns>The label of the value where the parameter has an enumeration, else the value as invariant text.</returns>
        public string AsString()
        {
            string text = _ToInvariantText(value);
            IAttribute enumeration = Parent.GetAttribute(_EnumerationAttributeId);
            if (enumeration != null)
            {
                foreach (string entry in _ToInvariantText(enumeration.AsObject()).Split(';'))
                {
                    string[] codeAndLabel = entry.Split(':');
                    if (codeAndLabel.Length == 2 && codeAndLabel[0] == text)
                    {
                        return codeAndLabel[1];
                    }
                }
            }

            return text;
        }

        /// <summary>
        /// Changes the value, raising <see cref="ValueChanged"/> when it differs.
        /// </summary>
        /// <param name="sender">The one who changes the value.</param>
        /// <param name="value">The new value.</param>
        /// <returns>true when the value is stored.</returns>
        public bool ChangeFrom(object sender, object value)
        {
            if (!Equals(this.value, value))
            {
                this.value = value;
                ValueChanged?.Invoke(sender, this);
            }

            return true;
        }

        /// <summary>
        /// Changes the value to a text.
        /// </summary>
        /// <param name="sender">The one who changes the value.</param>
        /// <param name="value">The new value.</param>
        /// <returns>true when the value is stored.</returns>
        public bool ChangeFromString(object sender, string value)
        {
            return ChangeFrom(sender, value);
        }

        /// <summary>
        /// Converts a value to invariant text.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The text.</returns>
        private static string _ToInvariantText(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
