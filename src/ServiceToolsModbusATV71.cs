using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using log4net;

using DD.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Parameters;
using ATV71Dtm.Drive.DeviceServices.Common.Tools;

namespace ATV71Dtm.Drive.DeviceServices.Common.Modbus.Tools
{
    /// <summary>
    /// The service tools that read the drive's parameters over Modbus: function 3 (read holding registers), one
    /// request a run of consecutive addresses.
    /// </summary>
    public class ServiceToolsModbusATV71 : ServiceTools
    {
        #region Constants

        /// <summary>
        /// The Modbus function that reads holding registers.
        /// </summary>
        private const byte _ReadHoldingRegistersFunction = 3;

        /// <summary>
        /// The bit of the function code that marks an exception answer.
        /// </summary>
        private const byte _ExceptionFlag = 0x80;

        /// <summary>
        /// The most registers that one request may read.
        /// </summary>
        private const int _MaxRegistersPerRequest = 125;

        /// <summary>
        /// The attribute that holds a parameter's register address.
        /// </summary>
        private const string _AddressAttributeId = "Address";

        /// <summary>
        /// The attribute that receives a parameter's register value.
        /// </summary>
        private const string _ValueAttributeId = "Value";

        /// <summary>
        /// The logger of the reads.
        /// </summary>
        private static readonly ILog _Logger = LogManager.GetLogger(typeof(ServiceToolsModbusATV71));
        #endregion Constants

        #region Constructor

        /// <summary>
        /// Creates the Modbus tools of a service.
        /// </summary>
        /// <param name="name">The name of the tools, used in their log messages.</param>
        /// <param name="owner">The device brick that owns the service.</param>
        /// <param name="externalContext">What the tools reach outside the device brick.</param>
        public ServiceToolsModbusATV71(string name, IDeviceBrick owner, ServiceToolsExternalContext externalContext)
            : base(name, owner, externalContext)
        {
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Reads parameters of <see cref="ServiceTools.ParametersManager"/> from the drive.
        /// </summary>
        /// <param name="parameterIds">The identifiers of the parameters.</param>
        /// <param name="relativePath">The path of their configuration in the parameters manager: "MDL#..|CFG#..".</param>
        /// <returns>The values read now (boxed ushort) by parameter identifier; a parameter that could not be read is left out.</returns>
        public override IDictionary<string, object> ReadFunctions(IList<string> parameterIds, string relativePath)
        {
            List<IParameter> parameters = new List<IParameter>();
            foreach (string parameterId in parameterIds)
            {
                parameters.Add(ParametersManagerTools.GetParameter(
                    ElementPath._CreatePathFromNodes(ParametersManager.PMId, relativePath, ElementPath._CreateNode("PRM", parameterId))));
            }

            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (KeyValuePair<IParameter, ushort> readValue in UploadBlocks(parameters))
            {
                values[readValue.Key.Id] = readValue.Value;
            }

            return values;
        }

        /// <summary>
        /// Reads parameters from the drive into their values, by blocks of consecutive addresses.
        /// </summary>
        /// <param name="parameters">The parameters; null ones and ones without an address are skipped.</param>
        public override void UploadParametersByBlocks(IEnumerable<IParameter> parameters)
        {
            UploadBlocks(parameters);
        }

        /// <summary>
        /// Reads parameters from the drive into their values: sorted by address, one request a run of consecutive
        /// addresses. Nothing is sent while offline.
        /// </summary>
        /// <param name="parameters">The parameters; null ones and ones without an address are skipped.</param>
        /// <returns>The values read, by parameter.</returns>
        private IDictionary<IParameter, ushort> UploadBlocks(IEnumerable<IParameter> parameters)
        {
            Dictionary<IParameter, ushort> readValues = new Dictionary<IParameter, ushort>();
            if (string.IsNullOrEmpty(ConnectionId))
            {
                return readValues;
            }

            List<KeyValuePair<int, IParameter>> addressedParameters = parameters
                .Where(parameter => parameter != null && parameter.GetAttribute(_AddressAttributeId) != null)
                .Select(parameter => new KeyValuePair<int, IParameter>(
                    Convert.ToInt32(parameter.GetAttribute(_AddressAttributeId).AsObject(), CultureInfo.InvariantCulture), parameter))
                .OrderBy(addressedParameter => addressedParameter.Key)
                .ToList();

            int blockStart = 0;
            for (int index = 1; index <= addressedParameters.Count; index++)
            {
                if (index == addressedParameters.Count || index - blockStart == _MaxRegistersPerRequest ||
                    addressedParameters[index].Key != addressedParameters[index - 1].Key + 1)
                {
                    UploadBlock(addressedParameters.GetRange(blockStart, index - blockStart), readValues);
                    blockStart = index;
                }
            }

            return readValues;
        }

        /// <summary>
        /// Reads one block of parameters at consecutive addresses with one request. A block answered with an
        /// exception is left as it was.
        /// </summary>
        /// <param name="block">The parameters by address, consecutive.</param>
        /// <param name="readValues">Receives the values read, by parameter.</param>
        private void UploadBlock(IList<KeyValuePair<int, IParameter>> block, IDictionary<IParameter, ushort> readValues)
        {
            int address = block[0].Key;
            int count = block.Count;
            byte[] answer = ExternalContext.CommunicationChannel.Request(new byte[]
            {
                _ReadHoldingRegistersFunction, (byte)(address >> 8), (byte)address, (byte)(count >> 8), (byte)count
            });
            if ((answer[0] & _ExceptionFlag) != 0)
            {
                _Logger.ErrorFormat("{0}: reading {1} registers from address {2} failed with Modbus exception {3}", Name, count, address, answer[1]);
                return;
            }

            for (int index = 0; index < count; index++)
            {
                ushort value = (ushort)(answer[2 + 2 * index] << 8 | answer[3 + 2 * index]);
                block[index].Value.GetAttribute(_ValueAttributeId).ChangeFrom(this, value);
                readValues[block[index].Value] = value;
            }
        }
        #endregion Methods
    }
}
