using System;
using System.Collections.Generic;

using log4net;

using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using DD.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ATV71Dtm.Drive.DeviceServices.Common.Tools;
using ATV71Dtm.Drive.DeviceServices.Common.Tools.ParametersManager;
using ATV71Dtm.Drive.DeviceServices.Common.StatesSynchronization;
using ATV71Dtm.Drive.DeviceServices.Common.Modbus.Tools;
using ATV71Dtm.Drive.DeviceServices.Common.FaultsSynchronization;

namespace ATV71Dtm.Drive.DeviceServices.Common.Modbus.StatesSynchro
{
    /// <summary>
    /// The class of the Service responsible for providing business services synchronising states regarding original object full paths then in order to display results.
    /// </summary>
    [DefaultService(true)]
    public class StatesSynchronizationModbusATV71Service : StatesSynchronizationService
    {
        #region Constants
        /// <summary>
        /// ParametersManager identifier for parameters of the device brick.
        /// </summary>
        private const string _StateParametersManagerId = "ATV71#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        /// <summary>
        /// ParametersManager identifier for parameters of the device brick.
        /// </summary>
        private const string _SourceParametersParametersManagerId = "ATV71#DEV#Drive#DeviceModule.CD.ParameterModel";

        /// <summary>
        /// The <see cref="IParameterModel">ParameterModel</see> identifier.
        /// </summary>
        private const string _SourceParametersModelId = "DeviceParameters";

        /// <summary>
        /// The <see cref="IParameterModel">ParameterModel</see> identifier.
        /// </summary>
        private const string _SourceParametersConfigurationId = "RAM";

                /// <summary>
        /// ParametersManager identifier for parameters of the device brick.
        /// </summary>
        private const string _CommandPanelParametersParametersManagerId = "ATV71#DEV#Drive#DeviceModule.CD.ParameterModel";

        /// <summary>
        /// The <see cref="IParameterModel">ParameterModel</see> identifier.
        /// </summary>
        private const string _CommandPanelParametersModelId = "DeviceParameters";

        /// <summary>
        /// The <see cref="IParameterModel">ParameterModel</see> identifier.
        /// </summary>
        private const string _CommandPanelParametersConfigurationId = "CommandPanel";

        /// <summary>
        /// The ETI parameter identifier.
        /// </summary>
        private const string _ETIParameterId = "ETI";

        /// <summary>
        /// The ETA parameter identifier.
        /// </summary>
        private const string _ETAParameterId = "ETA";

        /// <summary>
        /// The LRS1 parameter identifier.
        /// </summary>
        private const string _LRS1ParameterId = "LRS1";

        /// <summary>
        /// The LRS4 parameter identifier.
        /// </summary>
        private const string _LRS4ParameterId = "LRS4";

        /// <summary>
        /// The LRS8 parameter identifier.
        /// </summary>
        private const string _LRS8ParameterId = "LRS8";

        /// <summary>
        /// The CMDC parameter identifier.
        /// </summary>
        private const string _CMDCParameterId = "CMDC";

        /// <summary>
        /// The HMIS parameter identifier.
        /// </summary>
        private const string _HMISParameterId = "HMIS";

        /// <summary>
        /// The CCC parameter identifier.
        /// </summary>
        private const string _CCCParameterId = "CCC";

        /// <summary>
        /// The CRC parameter identifier.
        /// </summary>
        private const string _CRCParameterId = "CRC";

        /// <summary>
        /// The FLO parameter identifier.
        /// </summary>
        private const string _FLOParameterId = "FLO";

        /// <summary>
        /// The Target speed parameter identifier.
        /// </summary>
        private const string _IL1RParameterId = "IL1R";

        /// <summary>
        /// The AI1 channel parameter identifier.
        /// </summary>
        private const string _AI1CParameterId = "AI1C";

        /// <summary>
        /// The AI2 channel parameter identifier.
        /// </summary>
        private const string _AI2CParameterId = "AI2C";

        /// <summary>
        /// The AO1 channel parameter identifier.
        /// </summary>
        private const string _AO1CParameterId = "AO1C";


        /// <summary>
        /// The AI3 channel parameter identifier.
        /// </summary>
        private const string _AI3CParameterId = "AI3C";

        /// <summary>
        /// The AI4 channel parameter identifier.
        /// </summary>
        private const string _AI4CParameterId = "AI4C";

        /// <summary>
        /// The AO2 channel parameter identifier.
        /// </summary>
        private const string _AO2CParameterId = "AO2C";


        /// <summary>
        /// The AO3 channel parameter identifier.
        /// </summary>
        private const string _AO3CParameterId = "AO3C";


        /// <summary>
        /// The current speed of the motor. 
        /// </summary>
        private const string _OL1RParameterId = "OL1R";

         /// <summary>
        /// The last fault parameter identifier.
        /// </summary>
        private const string _LFTParameterId = "LFT";


        /// <summary>
        /// Last fault history L1A.
        /// </summary>
        private const string _L1AParameterId = "L1A";

        /// <summary>
        /// Last fault history L2A.
        /// </summary>
        private const string _L2AParameterId = "L2A";

        /// <summary>
        /// Last fault history L3A.
        /// </summary>
        private const string _L3AParameterId = "L3A";

        /// <summary>
        /// Last fault history L4A.
        /// </summary>
        private const string _L4AParameterId = "L4A";

        /// <summary>
        /// Last fault history L5A.
        /// </summary>
        private const string _L5AParameterId = "L5A";

        /// <summary>
        /// Last fault history L6A.
        /// </summary>
        private const string _L6AParameterId = "L6A";

        /// <summary>
        /// Last fault history L7A.
        /// </summary>
        private const string _L7AParameterId = "L7A";

        /// <summary>
        /// Last fault history L8A.
        /// </summary>
        private const string _L8AParameterId = "L8A";

        /// <summary>
        /// Last fault history L9A.
        /// </summary>
        private const string _L9AParameterId = "L9A";

        /// <summary>
        /// Last fault history L10A.
        /// </summary>
        private const string _L10AParameterId = "L10A";

        /// <summary>
        /// Last fault history L11A.
        /// </summary>
        private const string _L11AParameterId = "L11A";

        /// <summary>
        /// Last fault history L12A.
        /// </summary>
        private const string _L12AParameterId = "L12A";

        /// <summary>
        /// Last fault history L13A.
        /// </summary>
        private const string _L13AParameterId = "L13A";

        /// <summary>
        /// Last fault history L14A.
        /// </summary>
        private const string _L14AParameterId = "L14A";

        /// <summary>
        /// RRS Parameter identifier.
        /// </summary>
        private const string _RRSParameterId = "RRS";

        /// <summary>
        /// RIN Parameter identifier.
        /// </summary>
        private const string _RINParameterId = "RIN";

        /// <summary>
        /// The full path of the command panel state HMI parameter attribute Reference.
        /// </summary>
        private const string _CommandPanelStateParameterId = "HMIS";

        /// <summary>
        /// The full path of the command panel Last fault parameter attribute Reference.
        /// </summary>
        private const string _CommandPanelFaultParameterId = "LFT";

        /// <summary>
        /// The CNF1 parameter identifier.
        /// </summary>
        private const string _CNF1ParameterId = "CNF1";

        /// <summary>
        /// The CNF2 parameter identifier.
        /// </summary>
        private const string _CNF2ParameterId = "CNF2";

        /// <summary>
        /// The CNFS parameter identifier.
        /// </summary>
        private const string _CNFSParameterId = "CNFS";

        /// <summary>
        /// The CHM parameter identifier.
        /// </summary>
        private const string _CHMParameterId = "CHM";

        // Channel Types
        /// <summary>
        /// The FRH parameter identifier.
        /// </summary>
        private const string _FRHParameterId = "FRH";

        /// <summary>
        /// The FCAO parameter identifier.
        /// </summary>
        private const string _FCAOParameterId = "FCAO";

        /// <summary>
        /// The CMD parameter identifier.
        /// </summary>
        private const string _CMDParameterId = "CMD";

        /// <summary>
        /// The CMD1 parameter identifier.
        /// </summary>
        private const string _CMD1ParameterId = "CMD1";

        /// <summary>
        /// The CMD2 parameter identifier.
        /// </summary>
        private const string _CMD2ParameterId = "CMD2";

        /// <summary>
        /// The CMD3 parameter identifier.
        /// </summary>
        private const string _CMD3ParameterId = "CMD3";

        /// <summary>
        /// The CMD4 parameter identifier.
        /// </summary>
        private const string _CMD4ParameterId = "CMD4";

        /// <summary>
        /// The relative path to access source parameter values from the device parameter model.
        /// </summary>
        private static readonly string _SourceParametersRelativePath;

        /// <summary>
        /// The relative path to access source parameter values from the command panel parameter model.
        /// </summary>
        private static readonly string _CommandPanelParametersRelativePath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the ETI parameter.
        /// </summary>
        private static readonly string _ETIParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the ETA parameter.
        /// </summary>
        private static readonly string _ETAParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the LRS1 parameter.
        /// </summary>
        private static readonly string _LRS1ParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the LRS4 parameter.
        /// </summary>
        private static readonly string _LRS4ParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the LRS8 parameter.
        /// </summary>
        private static readonly string _LRS8ParameterFullPath;


        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the HMIS parameter.
        /// </summary>
        private static readonly string _HMISParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the CCC parameter.
        /// </summary>
        private static readonly string _CCCParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the CRC parameter.
        /// </summary>
        private static readonly string _CRCParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the FLO parameter.
        /// </summary>
        private static readonly string _FLOParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the Target speed parameter.
        /// </summary>
        private static readonly string _IL1RParameterFullPath;

                /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the CMDC Parameter Speed Mode.  
        /// </summary>
        private static readonly string _CMDCParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the OL1R parameter of type current speed of the motor. 
        /// </summary>
        private static readonly string _OL1RParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the AI1 channel parameter.
        /// </summary>
        private static readonly string _AI1CParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the AI2 channel parameter.
        /// </summary>
        private static readonly string _AI2CParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the AO1 channel parameter.
        /// </summary>
        private static readonly string _AO1CParameterFullPath;

                /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the AI3 channel parameter.
        /// </summary>
        private static readonly string _AI3CParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the AI4 channel parameter.
        /// </summary>
        private static readonly string _AI4CParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the AO2 channel parameter.
        /// </summary>
        private static readonly string _AO2CParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the AO3 channel parameter.
        /// </summary>
        private static readonly string _AO3CParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the last fault parameter.
        /// </summary>
        private static readonly string _LFTParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L1A last fault history filed.
        /// </summary>
        private static readonly string _L1AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L2A last fault history field.
        /// </summary>
        private static readonly string _L2AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L3A last fault history field.
        /// </summary>
        private static readonly string _L3AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L4A last fault history field.
        /// </summary>
        private static readonly string _L4AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L5A last fault history field.
        /// </summary>
        private static readonly string _L5AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L6A last fault history field.
        /// </summary>
        private static readonly string _L6AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L7A last fault history field.
        /// </summary>
        private static readonly string _L7AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L8A last fault history field.
        /// </summary>
        private static readonly string _L8AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L9A last fault history field.
        /// </summary>
        private static readonly string _L9AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L10A last fault history field.
        /// </summary>
        private static readonly string _L10AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L11A last fault history field.
        /// </summary>
        private static readonly string _L11AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L12A last fault history field.
        /// </summary>
        private static readonly string _L12AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L13A last fault history field.
        /// </summary>
        private static readonly string _L13AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the L14A last fault history field.
        /// </summary>
        private static readonly string _L14AParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the RRS parameter.
        /// </summary>
        private static readonly string _RRSParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the RIN parameter.
        /// </summary>
        private static readonly string _RINParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the command panel state attribute.
        /// </summary>
        private static readonly string _CommandPanelStateAttributeFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the command panel Last fault attribute.
        /// </summary>
        private static readonly string _CommandPanelFaultAttributeFullPath;

        /// <summary>
        /// The state identifier of the command panel HMI parameter.
        /// </summary>
        private const string _StateIdCommandPanelHmis = "CommandPanelHmis";

        /// <summary>
        /// The state identifier of the command panel LFT parameter .
        /// </summary>
        private const string _StateIdCommandPanelLft = "CommandPanelLft";

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the CNF1 parameter.
        /// </summary>
        private static readonly string _CNF1ParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the CNF2 parameter.
        /// </summary>
        private static readonly string _CNF2ParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the CNFS parameter.
        /// </summary>
        private static readonly string _CNFSParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the CHM parameter.
        /// </summary>
        private static readonly string _CHMParameterFullPath;

        // Command/Speed Reference Configuration
        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the FRH parameter.
        /// </summary>
        private static readonly string _FRHParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the FCAO parameter.
        /// </summary>
        private static readonly string _FCAOParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the CMD parameter.
        /// </summary>
        private static readonly string _CMDParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the CMD1 parameter.
        /// </summary>
        private static readonly string _CMD1ParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the CMD2 parameter.
        /// </summary>
        private static readonly string _CMD2ParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the CMD3 parameter.
        /// </summary>
        private static readonly string _CMD3ParameterFullPath;

        /// <summary>
        /// The full path (starting from <see cref="ParametersManagerBrick">ParametersManagerBrick</see>) of the CMD4 parameter.
        /// </summary>
        private static readonly string _CMD4ParameterFullPath;

        /// <summary>
        /// The value attribute identifier.
        /// </summary>
        private const string _ValueAttributeDefaultId = "Value";
        #endregion Constants

        #region Constants only for computation
        /// <summary>
        /// _ExternalForcedLocalMode into States Mask Value
        /// </summary>
        private const ushort _LocalModeForcedLRS8MaskValue = 512;

        /// <summary>
        /// _ETI into states Mask Value
        /// </summary>
        private const ushort _MemorizationInProgressETIMaskValue = 0x0001;

        /// <summary>
        /// _ETI into States Validation Value
        /// </summary>
        private const ushort _MemorizationInProgressETIValidationValue = 0x0001;

        /// <summary>
        /// _ETA into States Mask Value
        /// </summary>
        private const ushort _HighPowerSupplyETAMaskValue = 0x0010;

        /// <summary>
        /// _ETA into States ValidationValue
        /// </summary>
        private const ushort _HighPowerSupplyETAValidationValue = 0x0010;

        /// <summary>
        /// _LRS1 into States Mask Value
        /// </summary>
        private const ushort _MotorRunningLRS1MaskValue = 0x0004;

        /// <summary>
        /// LRS1 into Status ValidationValue
        /// </summary>
        private const ushort _MotorRunningLRS1ValidationValue = 0x0004;

        /// <summary>
        /// _ETI into states Mask Value
        /// </summary>
        private const ushort _CurrentInjectionETIMaskValue = 0x0020;

        /// <summary>
        /// _ETI into States Validation Value
        /// </summary>
        private const ushort _CurrentInjectionETIValidationValue = 0x0020;

        /// <summary>
        /// _ETA into States Mask Value
        /// </summary>
        private const ushort _RunningForwardETAMaskValue = 0x8000;


        /// <summary>
        /// _ETA into States Mask Value
        /// </summary>
        private const ushort OperationEnabledETAMaskValue = 0x0004;

        /// <summary>
        /// _ETA into States Validation Value
        /// </summary>
        private const ushort _RunningForwardETAValidationValue = 0x8000;

        /// <summary>
        /// _LRS1 into States Mask Value
        /// </summary>
        private const ushort _InFaultLRS1MaskValue = 0x0002;

        /// <summary>
        /// _LRS1 into Status ValidationValue
        /// </summary>
        private const ushort _InFaultLRS1ValidationValue = 0x0002;

        /// <summary>
        /// _ETI into states Mask Value
        /// </summary>
        private const ushort _FaultResetAllowedETIMaskValue = 0x0004;

        /// <summary>
        /// _ETI into States Validation Value
        /// </summary>
        private const ushort _FaultResetAllowedETIValidationValue = 0x0004;


        #endregion

                #region Fields

        /// <summary>
        /// Current Driver Fault Flag
        /// </summary>
        private bool lftChanged = false;

        #region Parameters

        /// <summary>
        /// _IL1RParameter
        /// </summary>
        private IParameter IL1RParameter = null;

        /// <summary>
        /// _OL1RParameter
        /// </summary>
        private IParameter OL1RParameter = null;

        /// <summary>
        /// _AI1CParameter
        /// </summary>
        private IParameter AI1CParameter = null;

        /// <summary>
        /// _AI2CParameter
        /// </summary>
        private IParameter AI2CParameter = null;

        /// <summary>
        /// _AI3CParameter
        /// </summary>
        private IParameter AI3CParameter = null;

        /// <summary>
        /// _AI4CParameter
        /// </summary>
        private IParameter AI4CParameter = null;

        /// <summary>
        /// _AO1CParameter
        /// </summary>
        private IParameter AO1CParameter = null;

        /// <summary>
        /// _AO2CParameter
        /// </summary>
        private IParameter AO2CParameter = null;

        /// <summary>
        /// _AO3CParameter
        /// </summary>
        private IParameter AO3CParameter = null;

        /// <summary>
        /// _L1AParameter
        /// </summary>
        private IParameter L1AParameter = null;

        /// <summary>
        /// _L2AParameter
        /// </summary>
        private IParameter L2AParameter = null;

        /// <summary>
        /// _L3AParameter
        /// </summary>
        private IParameter L3AParameter = null;

        /// <summary>
        /// _L4AParameter
        /// </summary>
        private IParameter L4AParameter = null;

        /// <summary>
        /// _L5AParameter
        /// </summary>
        private IParameter L5AParameter = null;

        /// <summary>
        /// _L6AParameter
        /// </summary>
        private IParameter L6AParameter = null;

        /// <summary>
        /// _L7AParameter
        /// </summary>
        private IParameter L7AParameter = null;

        /// <summary>
        /// _L8AParameter
        /// </summary>
        private IParameter L8AParameter = null;

        /// <summary>
        /// _L9AParameter
        /// </summary>
        private IParameter L9AParameter = null;

        /// <summary>
        /// _L10AParameter
        /// </summary>
        private IParameter L10AParameter = null;

        /// <summary>
        /// _L11AParameter
        /// </summary>
        private IParameter L11AParameter = null;

        /// <summary>
        /// _L12AParameter
        /// </summary>
        private IParameter L12AParameter = null;

        /// <summary>
        /// _L13AParameter
        /// </summary>
        private IParameter L13AParameter = null;

        /// <summary>
        /// _L14AParameter
        /// </summary>
        private IParameter L14AParameter = null;

        /// <summary>
        /// _CNF1Parameter
        /// </summary>
        private IParameter CNF1Parameter = null;

        /// <summary>
        /// _CNF2Parameter
        /// </summary>
        private IParameter CNF2Parameter = null;

        /// <summary>
        /// _CNFSParameter
        /// </summary>
        private IParameter CNFSParameter = null;

        /// <summary>
        /// _CHMParameter
        /// </summary>
        private IParameter CHMParameter = null;

        /// <summary>
        /// _RRSParameter
        /// </summary>
        private IParameter RRSParameter = null;

        /// <summary>
        /// _RINParameter
        /// </summary>
        private IParameter RINParameter = null;
        #endregion Parameters

        #region Attributes

        /// <summary>
        /// LRS3 current fault attribute
        /// </summary>
        private IAttribute currentFault = null;

        /// <summary>
        /// CommandPanelFault attribute.
        /// </summary>
        private IAttribute lftValue = null;

        /// <summary>
        /// The TUN attribute identifier.
        /// </summary>
        private IAttribute tunValue = null;

        /// <summary>
        /// The ADC attidubte identifier.
        /// </summary>
        private IAttribute adcValue = null;

        /// <summary>
        /// The HMIS attribute identifier.
        /// </summary>
        private IAttribute hmisValue = null;

        /// <summary>
        /// _CommandPanelState attribute.
        /// </summary>
        private IAttribute stateRunAllowedAtt = null;

        #region Multi Configuration

        #region Command Sipt configure parameter
        /// <summary>
        /// _FRHParameter
        /// </summary>
        private IParameter frhParameter = null;

        /// <summary>
        /// _FCAOParameter
        /// </summary>
        private IParameter fcaoParameter = null;

        /// <summary>
        /// _CMD Parameter
        /// </summary>
        private IParameter cmdParameter = null;

        /// <summary>
        /// _CMD Parameter
        /// </summary>
        private IParameter cmd1Parameter = null;

        /// <summary>
        /// _CMD Parameter
        /// </summary>
        private IParameter cmd2Parameter = null;

        /// <summary>
        /// _CMD Parameter
        /// </summary>
        private IParameter cmd3Parameter = null;

        /// <summary>
        /// _CMD Parameter
        /// </summary>
        private IParameter cmd4Parameter = null;
        #endregion End Command Sipt configure parameter
       #endregion Multi Configuration

        #endregion Attributes

        private readonly CurrentFaultsSynchronizationServiceATV71 currentFaultSynchronizationService;
        private readonly HistoryFaultsSynchronizationServiceATV71 historyFaultSynchronizationService;

        /// <summary>
        /// Tool used to retrieve Path from a Message Entry Point
        /// </summary>
        private IDeviceBrick deviceBrick = null;

        
        #endregion

        #region Constructor

        /// <summary>
        /// The constructor without parameters needed for creation by <see cref="Component.ComponentServicesProviderByAssembly">ComponentServicesProviderByAssembly</see>.
        /// </summary>
        /// <param name="serviceOwner">The <see cref="IBrick">Brick</see> which owns this instance.</param>
        public StatesSynchronizationModbusATV71Service(IDeviceBrick serviceOwner)
            : base(serviceOwner, _StateParametersManagerId)
        {
            deviceBrick = serviceOwner;
                      
            ServiceTools = new ServiceToolsModbusATV71("StatesSynchro", serviceOwner, ServiceToolsExternalContext);

            // Specific for this service - gets attributes at the begining is better then getting them on each iteration.
            currentFault = serviceOwner.ParametersManager.GetModel(_SourceParametersModelId).GetConfiguration(_CommandPanelParametersConfigurationId).GetParameter("CurrentFault").GetAttribute(_ValueAttributeDefaultId);
            
            // These attributes are resolved once at construction and reused on every update pass.
            // LFT and HMIS come from the CommandPanel configuration, and TUN and ADC come from
            // RAM.
            lftValue = serviceOwner.ParametersManager.GetModel(_SourceParametersModelId).GetConfiguration(_CommandPanelParametersConfigurationId).GetParameter(_CommandPanelFaultParameterId).GetAttribute(_ValueAttributeDefaultId);
            tunValue = serviceOwner.ParametersManager.GetModel(_SourceParametersModelId).GetConfiguration(_SourceParametersConfigurationId).GetParameter("TUN").GetAttribute(_ValueAttributeDefaultId);
            adcValue = serviceOwner.ParametersManager.GetModel(_SourceParametersModelId).GetConfiguration(_SourceParametersConfigurationId).GetParameter("ADC").GetAttribute(_ValueAttributeDefaultId);
            hmisValue = serviceOwner.ParametersManager.GetModel(_SourceParametersModelId).GetConfiguration(_CommandPanelParametersConfigurationId).GetParameter(_CommandPanelStateParameterId).GetAttribute(_ValueAttributeDefaultId);
                      
            ServiceTools.ParametersManager = serviceOwner.ParametersManager;

            // State Synchro

            currentFaultSynchronizationService = new CurrentFaultsSynchronizationServiceATV71(kernel, ServiceTools);
            // Both fault services are given the owner's parameters manager id, and they are
            // registered as state computation managers. AfterSynchronize relies on these two
            // instances.
            currentFaultSynchronizationService.FaultsParametersManagerId = serviceOwner.ParametersManager.PMId;
            AddStateComputationManager(currentFaultSynchronizationService);

            historyFaultSynchronizationService = new HistoryFaultsSynchronizationServiceATV71(kernel, ServiceTools);
            historyFaultSynchronizationService.FaultsParametersManagerId = serviceOwner.ParametersManager.PMId;
            AddStateComputationManager(historyFaultSynchronizationService);

            // Synchronization is initialized last, after ServiceTools, its parameters manager and
            // both fault managers are in place.
            InitializeSynchronization();
        }

        /// <summary>
        /// Before execute method
        /// </summary>
        /// <returns>true, if before execute completed</returns>
        public override bool BeforeExecute()
        {
            return base.BeforeExecute();
        }
        #endregion

        #region Methods

        #region Base Methods

        #region Set State Methods

        /// <summary>
        /// set state descriptors
        /// </summary>
        /// <returns>true or false</returns>
        protected override bool SetStateDescriptors()
        {
            bool isStateDescriptorAddedSucessfully = true;
            #region Computation methods
            StateDescriptorGeneric.IComputation computationLocalModeForced = new LocalModeForcedComputation();
            #endregion Computation methods

            #region LocalModeForced

            // The keys given here must be the ids that LocalModeForcedComputation reads from its
            // value dictionary.
            StateDescriptorGeneric stateDescriptorLocalModeForced = new StateDescriptorGeneric("LocalModeForced", _StateFullPathLocalModeForced, computationLocalModeForced, kernel);
            stateDescriptorLocalModeForced.SetSourceParameterFullPathes(
                new KeyValuePair<string, string>(_FLOParameterId, _FLOParameterFullPath),
                new KeyValuePair<string, string>(_IL1RParameterId, _IL1RParameterFullPath),
                new KeyValuePair<string, string>(_LRS8ParameterId, _LRS8ParameterFullPath),
                new KeyValuePair<string, string>(_CMDCParameterId, _CMDCParameterFullPath));

            bool isStateDescriptorAdded = AddStateDescriptor(stateDescriptorLocalModeForced);
            isStateDescriptorAddedSucessfully &= isStateDescriptorAdded;
            #endregion LocalModeForced

            #region State descriptors MemorisationInProgress    
            
            // ETI bit 0 (0x0001) indicates memorization in progress.
            isStateDescriptorAdded = AddStateDescriptor(
                new StateDescriptorUIn16And("MemoInProgress", _ETIParameterFullPath, _StateFullPathMemorizationInProgress, _MemorizationInProgressETIMaskValue, _MemorizationInProgressETIValidationValue, true, kernel));
            isStateDescriptorAddedSucessfully &= isStateDescriptorAdded;
            #endregion State descriptors MemorisationInProgress            
            
            #region State descriptors High power supply    
            
            // ETA bit 4 (0x0010) indicates high power supply.
            isStateDescriptorAdded = AddStateDescriptor(
                new StateDescriptorUIn16And("HighPowerSupply", _ETAParameterFullPath, _StateFullPathHighPowerSupply, _HighPowerSupplyETAMaskValue, _HighPowerSupplyETAValidationValue, true, kernel));
            isStateDescriptorAddedSucessfully &= isStateDescriptorAdded;
            #endregion State descriptors High power supply

            //MotorRunning

            isStateDescriptorAdded = AddStateDescriptor(
                new StateDescriptorUIn16And("MotorRunning", _LRS1ParameterFullPath, _StateFullPathMotorRunning, _MotorRunningLRS1MaskValue, _MotorRunningLRS1ValidationValue, true, kernel));
            // The descriptor added just above is true on LRS1 bit 2 (0x0004), motor running.
            isStateDescriptorAddedSucessfully &= isStateDescriptorAdded;


            #region State descriptors Current injection    
            
            // ETI bit 5 (0x0020) indicates current injection, which UpdateStates reads back.
            isStateDescriptorAdded = AddStateDescriptor(
                new StateDescriptorUIn16And("CurrentInjection", _ETIParameterFullPath, _StateFullPathCurrentInjection, _CurrentInjectionETIMaskValue, _CurrentInjectionETIValidationValue, true, kernel));
            isStateDescriptorAddedSucessfully &= isStateDescriptorAdded;
            #endregion State descriptors Current injection

            #region State descriptors Running Forward                
            
            // ETA bit 15 (0x8000). This descriptor is the only one added with false as its sixth
            // argument.
            isStateDescriptorAdded = AddStateDescriptor(
                new StateDescriptorUIn16And("RunningForward", _ETAParameterFullPath, _StateFullPathRunningForward, _RunningForwardETAMaskValue, _RunningForwardETAValidationValue, false, kernel));
            isStateDescriptorAddedSucessfully &= isStateDescriptorAdded;

            // The mask is also used as the validation value, so the state is true exactly when ETA
            // bit 2 (0x0004) is set.
            isStateDescriptorAdded = AddStateDescriptor(
                new StateDescriptorUIn16And("OpeationEnabled", _ETAParameterFullPath, StateFullPathOperationEnabled, OperationEnabledETAMaskValue, OperationEnabledETAMaskValue, true, kernel));
            isStateDescriptorAddedSucessfully &= isStateDescriptorAdded;
            #endregion State descriptors Running Forward

            #region State descriptors InFault         
            
            // LRS1 bit 1 (0x0002) indicates in fault.
            isStateDescriptorAdded = AddStateDescriptor(
                new StateDescriptorUIn16And("InFault", _LRS1ParameterFullPath, _StateFullPathFault, _InFaultLRS1MaskValue, _InFaultLRS1ValidationValue, true, kernel));
            isStateDescriptorAddedSucessfully &= isStateDescriptorAdded;
            #endregion State descriptors InFault

            #region State descriptors FaultResetAllowed    
            
            // ETI bit 2 (0x0004) indicates fault reset allowed.
            isStateDescriptorAdded = AddStateDescriptor(
                new StateDescriptorUIn16And("FaultResetAllowed", _ETIParameterFullPath, _StateFullPathFaultResetAllowed, _FaultResetAllowedETIMaskValue, _FaultResetAllowedETIValidationValue, true, kernel));
            isStateDescriptorAddedSucessfully &= isStateDescriptorAdded;
            #endregion State descriptors FaultResetAllowed

            #region Command panel states

            // These two descriptors link the HMIS and LFT source parameters to their command panel
            // attributes.
            isStateDescriptorAdded = AddStateDescriptor(new StateDescriptorSet(_StateIdCommandPanelHmis, _HMISParameterFullPath, _CommandPanelStateAttributeFullPath, kernel));
            isStateDescriptorAddedSucessfully &= isStateDescriptorAdded;

            isStateDescriptorAdded = AddStateDescriptor(new StateDescriptorSet(_StateIdCommandPanelLft, _LFTParameterFullPath, _CommandPanelFaultAttributeFullPath, kernel));
            isStateDescriptorAddedSucessfully &= isStateDescriptorAdded;
            #endregion

            #region DeviceControledByPS3

            StateDescriptorGeneric.IComputation computationDeviceControledByPS3 = new DeviceControledByPS3Computation();

            // The keys CCC and CRC must match the ones DeviceControledByPS3Computation reads.
            StateDescriptorGeneric stateDescriptorDeviceControledByPS3 = new StateDescriptorGeneric("DeviceControledByPS3", _StateFullPathDeviceControledByPS3, computationDeviceControledByPS3, kernel);
            stateDescriptorDeviceControledByPS3.SetSourceParameterFullPathes(
                new KeyValuePair<string, string>(_CCCParameterId, _CCCParameterFullPath),
                new KeyValuePair<string, string>(_CRCParameterId, _CRCParameterFullPath));

            isStateDescriptorAdded = AddStateDescriptor(stateDescriptorDeviceControledByPS3);
            isStateDescriptorAddedSucessfully &= isStateDescriptorAdded;
            #endregion DeviceControledByPS3

            #region LocalStop

            StateDescriptorGeneric.IComputation computationLocalStop = new LocalStopComputation();

            // The keys ETI, LRS4 and HMIS must match the ones LocalStopComputation reads.
            StateDescriptorGeneric stateDescriptorLocalStop = new StateDescriptorGeneric("LocalStop", _StateFullPathLocalStop, computationLocalStop, kernel);
            stateDescriptorLocalStop.SetSourceParameterFullPathes(
                new KeyValuePair<string, string>(_ETIParameterId, _ETIParameterFullPath),
                new KeyValuePair<string, string>(_LRS4ParameterId, _LRS4ParameterFullPath),
                new KeyValuePair<string, string>(_HMISParameterId, _HMISParameterFullPath));

            isStateDescriptorAdded = AddStateDescriptor(stateDescriptorLocalStop);
            isStateDescriptorAddedSucessfully &= isStateDescriptorAdded;
            #endregion LocalStop

            // Because &= does not short-circuit, every descriptor is still added after a failure.
            // The result is false if any single add failed.
            return isStateDescriptorAddedSucessfully;
        }

        #endregion Set State Methods

        #region Service Life Cycle Overrides

        /// <summary>
        /// Start the service by creating state update loop.
        /// </summary>
        protected override void StartSynchronization()
        {
            base.StartSynchronization();
            // The handler is attached after the base start, and EndSynchronization detaches it
            // before the base stop, so events are never handled outside the running window.
            IAttribute attribute = ParametersManagerTools._GetExistingAttribute(kernel, _CommandPanelFaultAttributeFullPath);
           
            attribute.ValueChanged += AttributeValueChangedHandler;

            if (currentFault != null)
            {
                // Specific for this service
                currentFault.ValueChanged += AttributeValueChangedHandler;
            }

        }

        /// <summary>
        /// Stop the service by removing state update loop.
        /// </summary>
        protected override void EndSynchronization()
        {
            // The attribute is fetched again by path. It must resolve to the same instance used in
            // StartSynchronization for the -= to remove the handler.
            IAttribute attribute = ParametersManagerTools._GetExistingAttribute(kernel, _CommandPanelFaultAttributeFullPath);
            attribute.ValueChanged -= AttributeValueChangedHandler;

            if (currentFault != null)
            {
                currentFault.ValueChanged -= AttributeValueChangedHandler;
            }

            base.EndSynchronization();
        }

        /// <summary>
        /// Before update treatment.
        /// </summary>
        protected override void BeforeUpdate()
        {
            // lftChanged is cleared before each update, so AfterSynchronize sees only changes
            // raised during this pass.
            base.BeforeUpdate();
            // Specific for this service
            lftChanged = false;
        }

     
        /// <summary>
        /// AfterSync
        /// </summary>
        /// <param name="stateManagerId">current state manager id</param>
        protected override void AfterSynchronize(string stateManagerId)
        {
            // history state allowed 
            historyFaultSynchronizationService.CanUpdate = true;

            
            // current state allowed
            if (!IsFirstSynchronization && stateManagerId == "CurrentFaultsStateManager")
            {
                IList<string> changedStates = currentFaultSynchronizationService.ChangedStateIds;
                if (changedStates.Count <= 0 && !lftChanged)
                {
                    historyFaultSynchronizationService.CanUpdate = false;
                }
            }

        }
        /// <summary>
        /// Retrieving source parameters updated values.
        /// </summary>
        /// <param name="parameterIds">The identifiers of parameters that have to be updated.</param>
        /// <returns>The way to retrieve values is customized function.</returns>
        protected override IDictionary<string, object> UploadSourceValues(IList<string> parameterIds)
        {
            // Source values are read through the RAM configuration of the DeviceParameters model.
            return ServiceTools.ReadFunctions(parameterIds, _SourceParametersRelativePath);
        }

        /// <summary>
        /// Computes the different state values only based on source parameter values.
        /// </summary>
        /// <returns><code>true</code> if states could be computed, <code>false</code> if some source values were not available.</returns>
        protected override bool UpdateStates()
        {
            bool success = base.UpdateStates();

            // All mirroring to the command panel is skipped while ServiceTools has no connection
            // id. In that case only the base state computation counts toward success.
            bool isConnected = !string.IsNullOrEmpty(ServiceTools.ConnectionId);
            if (isConnected)
            {

                #region Operation Section:  LocalModeForced state management
                bool updated = false;
                // The forced-local flag reaches the command panel only while the connected state
                // is also true. When forced is true but the connected state is false, updated
                // stays false, so success becomes false for this pass.
                if (_StateAttributeLocalModeForced.AsBoolean())
                {
                    if( StateIsConnected.AsBoolean()) 
                    { 
                        updated = _CommandPanelLocalForcedAttribute.ChangeFrom(this, _StateAttributeLocalModeForced.AsObject());
                    }
                }
                else
                {
                    updated = _CommandPanelLocalForcedAttribute.ChangeFrom(this, false);
                }
                success = success && updated;                
                // The internal forced-local state is always copied, whatever the connected state,
                // unlike the command panel copy above.
                updated = _StateAttributeForcedLocal.ChangeFrom(this, _StateAttributeLocalModeForced.AsObject());

                success = success && updated;
                #endregion Section:  LocalModeForced state management   
                #region Check CFI Fault
                // checkCFIFault runs on every connected pass. It returns true only when it writes
                // the fault state, so its result does not count toward success.
                checkCFIFault();
                #endregion

                // While in fault, the current-fault text mirrors the command panel LFT value.
                // Otherwise it is set to "NOF". Because currentFault is subscribed to
                // AttributeValueChangedHandler, this write can set lftChanged.
                if (_StateAttributeFault.AsBoolean())
                {
                    currentFault.ChangeFrom(this, lftValue.AsString());
                }
                else
                {
                    currentFault.ChangeFrom(this, "NOF");
                }


                #region Operation Section: LocalStop state management

                // The local stop flag is mirrored only while both connected and running, and only
                // when the two values differ. When they are equal, updated keeps its value from
                // the earlier step.
                if (StateIsConnected.AsBoolean() && StateRunning.AsBoolean())
                {
                    if (_CommandPanelLocalStopAttribute.AsBoolean() != _StateAttributeLocalStop.AsBoolean())
                    {
                        updated = _CommandPanelLocalStopAttribute.ChangeFrom(this, _StateAttributeLocalStop.AsObject());
                    }
                }
                else
                {
                    updated = _CommandPanelLocalStopAttribute.ChangeFrom(this, false);                  
                }
                success = success && updated;
                #endregion Section: LocalStop state management   



                #region Device Control Setion StateAttributeOperationEnabled                  
                bool currentInjection = _StateAttributeCurrentInjection.AsBoolean();
                // HMIS text codes drive the operation-enabled logic: "FLU" blocks it, and "NLP"
                // additionally clears run-allowed further below.
                bool isFreeWheelStopOrFastStop = hmisValue.AsString().Equals("FLU");
                bool hasBeemDropped = hmisValue.AsString().Equals("NLP");



                // When current injection is active and ADC is not "CT", no branch writes the
                // command panel operation attribute. In that case updated keeps the value from the
                // local stop step.
                if (StateAttributeOperationEnabled.AsBoolean())
                {

                    if (!isFreeWheelStopOrFastStop)
                    {
                        if (!currentInjection)
                        {

                            updated = CommandPanelOperationAttribute.ChangeFrom(this, true);

                        }
                        else if (currentInjection && adcValue.AsString().Equals("CT"))
                        {
                         
                            updated = CommandPanelOperationAttribute.ChangeFrom(this, false);
                        }
                    }
                    else
                    {
                       
                        updated = CommandPanelOperationAttribute.ChangeFrom(this, false);
                    }
                }
                else
                {
                   
                    updated = CommandPanelOperationAttribute.ChangeFrom(this, false);
                }
                success = success && updated;
                #endregion State Device Control Setion StateAttributeOperationEnabled                

                #region Operation Section: ResetAllowed state

                // Reset is offered when the ETI reset-allowed bit (0x0004) is set or the drive is
                // in fault. The fault state alone is enough.
                bool resetAllowed = _StateAttributeFaultResetAllowed.AsBoolean();
                if (!resetAllowed)
                {
                    resetAllowed = _StateAttributeFault.AsBoolean();
                }

                updated = _CommandPanelResetAllowedAttribute.ChangeFrom(this, resetAllowed);


                success = success && updated;

                #endregion Section: ResetAllowed state
                #region To Handle Power removal Operation Enabled              
                
                // "NLP" forces the run-allowed command state to false. Nothing in this method sets
                // it back to true.
                if (hasBeemDropped)
                {
                    SetRunAllowedState(false);
                }
               #endregion To handle Power Removal Operation Enabled
            }

            return success;
        }

        private void SetRunAllowedState(bool state)
        {
            // The parameters manager brick and the attribute are looked up again on every call. A
            // missing attribute silently skips the write.
            ParametersManagerBrick parameterManagerBrickVSD = deviceBrick.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(_StateParametersManagerId);
            stateRunAllowedAtt = parameterManagerBrickVSD.parameterManagerPort.GetAttribute("MDL#Environment|CFG#ATVCommandState|PRM#State_RunAllowed|ATB#command.state");
            if (stateRunAllowedAtt != null)
                stateRunAllowedAtt.ChangeFromString(this, state.ToString());
        }

        /// <summary>
        /// checks the CFI faults
        /// </summary>
        /// <returns>true, if fault occures, false otherwise</returns>
        private bool checkCFIFault()
        {
            bool stateUpdated = false;
            // The CFI case forces the fault state true only when all three hold: DF1_07 Status is
            // "1", HMIS reads "FLT", and LRS1 reads "0". In other words, the drive shows a fault
            // that the LRS1 flags do not report.
            IAttribute cfiStatus = ServiceTools.ParametersManager.GetModel(_SourceParametersModelId).GetConfiguration("Faults").GetParameter("DF1_07").GetAttribute("Status");
            IAttribute currentFaultFlags = ServiceTools.ParametersManager.GetModel(_SourceParametersModelId).GetConfiguration(_SourceParametersConfigurationId).GetParameter(_LRS1ParameterId).GetAttribute(_ValueAttributeDefaultId);
            if (cfiStatus != null && cfiStatus.AsString() == "1")
            {
                bool cfiinDrv = hmisValue.AsString().Equals("FLT");
                if (cfiinDrv && currentFaultFlags != null && currentFaultFlags.AsString() == "0")
                {
                    //Set External Fault
                    IAttribute attribute = ElementPath.GetExistingAttribute(_StateFullPathFault, kernel);
                    // This writes the text "True" rather than a bool. This goes through the same
                    // fault state attribute that the descriptor built on LRS1 bit 1 also writes.
                    stateUpdated = attribute.ChangeFrom(this, "True");
                }
            }
            return stateUpdated;
        }

        /// <summary>
        /// Attribute value change handler for the command panel fault attribute.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="attribute">The command panel state attribute containing the new value.</param>
        private void AttributeValueChangedHandler(object sender, IAttribute attribute)
        {
            // The same handler serves both the command panel LFT attribute and CurrentFault.
            // Either parent id marks the pass as having a fault change.
            if (attribute != null)
            {
                // Specific for this service
                if (attribute.Parent.Id == _CommandPanelFaultParameterId || attribute.Parent.Id == "CurrentFault")
                {
                    lftChanged = true;
                }
            }
        }

        #endregion Service Life Cycle Overrides

        #region Update Multi Configurations Methods
        /// <summary>
       /// Update multi configuration id's states
       /// </summary>
        protected override void UpdateMultiConfigurationStates()
        {
                // Parameters are resolved lazily. FCAO is appended only once it has been resolved,
                // while the other six are passed even if their lookup returned null.
                GetParameterValues();
                IParameter[] parameters = null;
                if (fcaoParameter != null)
                {
                    parameters = new IParameter[]
                   {
                        CNF1Parameter,
                        CNF2Parameter, 
                        CNFSParameter,
                        CHMParameter,
                        RRSParameter,
                        RINParameter,
                        fcaoParameter
                   };
                }
                else
                {
                    parameters = new IParameter[]
                   {
                        CNF1Parameter,
                        CNF2Parameter, 
                        CNFSParameter,
                        CHMParameter,
                        RRSParameter,
                        RINParameter
                   };

                }
                ServiceTools.UploadParametersByBlocks(parameters);
            }

        /// <summary>
        /// Update Channel Activation Parameters
        /// </summary>
        protected override void UpdateChannelActivationParameters()
        {
            IntializeChannelActivationParameters();
            
            // FRH and IL1R are always passed. The CMD parameters are added only once they have
            // been resolved.
            List<IParameter> parameters = new List<IParameter>() { frhParameter,IL1RParameter }; 
            if (cmdParameter != null)
            {
                parameters.Add(cmdParameter);

            }
            if (cmd1Parameter != null)
            {
                parameters.Add(cmd1Parameter);
            }
            if (cmd2Parameter != null)
            {
                parameters.Add(cmd2Parameter);
            }
            if (cmd3Parameter !=null)
            {
                parameters.Add(cmd3Parameter);
            }
            if (cmd4Parameter != null)
            {
                parameters.Add(cmd4Parameter);
            }

            ServiceTools.UploadParametersByBlocks(parameters);
        }

        /// <summary>
        /// Initialize all channel Parameters
        /// </summary>
        private void IntializeChannelActivationParameters()
        {
            // Each lookup result is cached. A null result is retried on every later call.
            if (frhParameter == null)
            {
                frhParameter = ServiceTools.ParametersManagerTools.GetParameter(_FRHParameterFullPath);
            }
            if (fcaoParameter == null)
            {
                fcaoParameter = ServiceTools.ParametersManagerTools.GetParameter(_FCAOParameterFullPath);
            }
            if (IL1RParameter == null)
            {
                IL1RParameter = ServiceTools.ParametersManagerTools.GetParameter(_IL1RParameterFullPath);
            }
            if (cmdParameter == null)
            {
                cmdParameter = ServiceTools.ParametersManagerTools.GetParameter(_CMDParameterFullPath);
            }
            if (cmd1Parameter == null)
            {
                cmd1Parameter = ServiceTools.ParametersManagerTools.GetParameter(_CMD1ParameterFullPath);
            }
            if (cmd2Parameter == null)
            {
                cmd2Parameter = ServiceTools.ParametersManagerTools.GetParameter(_CMD2ParameterFullPath);
            }
            if (cmd3Parameter == null)
            {
                cmd3Parameter = ServiceTools.ParametersManagerTools.GetParameter(_CMD3ParameterFullPath);
            }
            if (cmd4Parameter == null)
            {
                cmd4Parameter = ServiceTools.ParametersManagerTools.GetParameter(_CMD4ParameterFullPath);
            }
        }

        /// <summary>
        /// UpdateMonitoringIOStates
        /// </summary>
        protected override void UpdateMonitoringIOStates()
        {
            // The array always has 22 entries, in this order, whether or not each lookup
            // succeeded.
            GetIOParameterValues();
            IParameter[] parameters = new IParameter[]
            {
                AI1CParameter,
                AI2CParameter,       
                AO1CParameter,
                AI3CParameter,
                AI4CParameter,       
                AO2CParameter,
                AO3CParameter,
                OL1RParameter,
                L1AParameter,
                L2AParameter,
                L3AParameter,
                L4AParameter,
                L5AParameter,
                L6AParameter,
                L7AParameter,
                L8AParameter,
                L9AParameter,
                L10AParameter,
                L11AParameter,
                L12AParameter,
                L13AParameter,
                L14AParameter,
            };
            ServiceTools.UploadParametersByBlocks(parameters);
        }
        /// <summary>
        /// Get target speed,current speed parameter
        /// </summary>
        private void GetIOParameterValues()
        {
            if (OL1RParameter == null)
            {
                OL1RParameter = ServiceTools.ParametersManagerTools.GetParameter(_OL1RParameterFullPath);
            }
            if (AI1CParameter == null)
            {
                AI1CParameter = ServiceTools.ParametersManagerTools.GetParameter(_AI1CParameterFullPath);
            }
            if (AI2CParameter == null)
            {
                AI2CParameter = ServiceTools.ParametersManagerTools.GetParameter(_AI2CParameterFullPath);
            }
            if (AO1CParameter == null)
            {
                AO1CParameter = ServiceTools.ParametersManagerTools.GetParameter(_AO1CParameterFullPath);
            }
            if (AO2CParameter == null)
            {
                AO2CParameter = ServiceTools.ParametersManagerTools.GetParameter(_AO2CParameterFullPath);
            }
            if (AO3CParameter == null)
            {
                AO3CParameter = ServiceTools.ParametersManagerTools.GetParameter(_AO3CParameterFullPath);
            }
            if (AI3CParameter == null)
            {
                AI3CParameter = ServiceTools.ParametersManagerTools.GetParameter(_AI3CParameterFullPath);
            }
            if (AI4CParameter == null)
            {
                AI4CParameter = ServiceTools.ParametersManagerTools.GetParameter(_AI4CParameterFullPath);
            }
            if (L1AParameter == null)
            {
                L1AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L1AParameterFullPath);
            }
            if (L2AParameter == null)
            {
                L2AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L2AParameterFullPath);
            }
            if (L3AParameter == null)
            {
                L3AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L3AParameterFullPath);
            }
            if (L4AParameter == null)
            {
                L4AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L4AParameterFullPath);
            }
            if (L5AParameter == null)
            {
                L5AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L5AParameterFullPath);
            }
            if (L6AParameter == null)
            {
                L6AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L6AParameterFullPath);
            }
            if (L7AParameter == null)
            {
                L7AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L7AParameterFullPath);
            }
            if (L8AParameter == null)
            {
                L8AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L8AParameterFullPath);
            }
            if (L9AParameter == null)
            {
                L9AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L9AParameterFullPath);
            }
            if (L10AParameter == null)
            {
                L10AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L10AParameterFullPath);
            }
            if (L11AParameter == null)
            {
                L11AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L11AParameterFullPath);
            }
            if (L12AParameter == null)
            {
                L12AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L12AParameterFullPath);
            }
            if (L13AParameter == null)
            {
                L13AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L13AParameterFullPath);
            }
            if (L14AParameter == null)
            {
                L14AParameter = ServiceTools.ParametersManagerTools.GetParameter(_L14AParameterFullPath);
            }
        }

        /// <summary>
        /// Get Informations parameters
        /// </summary>
        private void GetParameterValues()
        {
            if (CNF1Parameter == null)
            {
                CNF1Parameter = ServiceTools.ParametersManagerTools.GetParameter(_CNF1ParameterFullPath);
            }
            if (CNF2Parameter == null)
            {
                CNF2Parameter = ServiceTools.ParametersManagerTools.GetParameter(_CNF2ParameterFullPath);
            }
            if (CNFSParameter == null)
            {
                CNFSParameter = ServiceTools.ParametersManagerTools.GetParameter(_CNFSParameterFullPath);
            }
            if (CHMParameter == null)
            {
                CHMParameter = ServiceTools.ParametersManagerTools.GetParameter(_CHMParameterFullPath);
            }
            if (RRSParameter == null)
            {
                RRSParameter = ServiceTools.ParametersManagerTools.GetParameter(_RRSParameterFullPath);
            }
            if (RINParameter == null)
            {
                RINParameter = ServiceTools.ParametersManagerTools.GetParameter(_RINParameterFullPath);
            }
             if (fcaoParameter == null)
            {
                fcaoParameter = ServiceTools.ParametersManagerTools.GetParameter(_FCAOParameterFullPath);
            }
        }        

        #endregion Update Multi Configurations Methods

        #endregion Base Methods

        #region Static Constructor

        /// <summary>
        /// Static constructor.
        /// </summary>
        static StatesSynchronizationModbusATV71Service()
        {
            // Source paths are built as ParametersManager id, then MDL DeviceParameters, then CFG
            // RAM, then PRM id. Command panel paths use CFG CommandPanel and end with ATB Value.
            _SourceParametersRelativePath = ElementPath._CreatePathFromNodes(
                ElementPath._CreateNode("MDL", _SourceParametersModelId), 
                ElementPath._CreateNode("CFG", _SourceParametersConfigurationId));            

            _CommandPanelParametersRelativePath = ElementPath._CreatePathFromNodes(
                ElementPath._CreateNode("MDL", _SourceParametersModelId),
                ElementPath._CreateNode("CFG", _CommandPanelParametersConfigurationId));  

            // ATV Driver Source Parameters            
            _ETIParameterFullPath =  ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _ETIParameterId));            
            _ETAParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _ETAParameterId));
            _LRS1ParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _LRS1ParameterId));
            _LRS4ParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _LRS4ParameterId));
            _LRS8ParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _LRS8ParameterId));
            _HMISParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _HMISParameterId));
            _CCCParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _CCCParameterId));
            _CRCParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _CRCParameterId));
            _FLOParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _FLOParameterId));
            _IL1RParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _IL1RParameterId));
            
            _CMDCParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _CMDCParameterId));
            _OL1RParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _OL1RParameterId));
            _AI1CParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _AI1CParameterId));
            _AI2CParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _AI2CParameterId));
            _AO1CParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _AO1CParameterId));

            _AI3CParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _AI3CParameterId));
            _AI4CParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _AI4CParameterId));
            _AO2CParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _AO2CParameterId));
            _AO3CParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _AO3CParameterId));
            
            _LFTParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _LFTParameterId));

            _L1AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L1AParameterId));
            _L2AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L2AParameterId));
            _L3AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L3AParameterId));
            _L4AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L4AParameterId));
            _L5AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L5AParameterId));
            _L6AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L6AParameterId));
            _L7AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L7AParameterId));
            _L8AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L8AParameterId));
            _L9AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L9AParameterId));
            _L10AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L10AParameterId));
            _L11AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L11AParameterId));
            _L12AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L12AParameterId));
            _L13AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L13AParameterId));
            _L14AParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _L14AParameterId));
            _RRSParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _RRSParameterId));
            _RINParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _RINParameterId));

            // Command panel Parameter Attribut Reference and Fullpath                       
            _CommandPanelStateAttributeFullPath = ElementPath._CreatePathFromNodes(
                _CommandPanelParametersParametersManagerId, _CommandPanelParametersRelativePath, ElementPath._CreateNode("PRM", _CommandPanelStateParameterId),
                ElementPath._CreateNode("ATB", _ValueAttributeDefaultId));
            _CommandPanelFaultAttributeFullPath = ElementPath._CreatePathFromNodes(
                _CommandPanelParametersParametersManagerId, _CommandPanelParametersRelativePath, ElementPath._CreateNode("PRM", _CommandPanelFaultParameterId),
                ElementPath._CreateNode("ATB", _ValueAttributeDefaultId));

            // Command/Speed Reference Configuration
            _CNF1ParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _CNF1ParameterId));
            _CNF2ParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _CNF2ParameterId));
            _CNFSParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _CNFSParameterId));
            _CHMParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _CHMParameterId));

            // Command/Speed Reference Configuration
            _FRHParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _FRHParameterId));
            _FCAOParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _FCAOParameterId));
            _CMDParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _CMDParameterId));
            _CMD1ParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _CMD1ParameterId));
            _CMD2ParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _CMD2ParameterId));
            _CMD3ParameterFullPath = ElementPath._CreatePathFromNodes (_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _CMD3ParameterId));
            _CMD4ParameterFullPath = ElementPath._CreatePathFromNodes(_SourceParametersParametersManagerId, _SourceParametersRelativePath, ElementPath._CreateNode("PRM", _CMD4ParameterId));

        }
        #endregion Static Constructor

        #region Command Debug Flag management
        /// <summary>
        /// This field indicates communication command debugging log4net logger.
        /// </summary>
        private readonly ILog communicationDebugLogger = LogManager.GetLogger(_DtmDriveCommunicationDebugLoggerId);

        /// <summary>
        /// The <see cref="log4net.LogManager">LogManager</see> communication command debugging logger id.
        /// </summary>
        public const string _DtmDriveCommunicationDebugLoggerId = "[DGB]ATV71 TreeView State Synchro";
        #endregion Command Debug Flag management

        #region Computation methods

        /// <summary>
        /// Device Controled by PS3
        /// </summary>
        public class DeviceControledByPS3Computation : StateDescriptorGeneric.IComputation
        {
            /// <summary>
            /// _CCCMaskValue
            /// </summary>
            private const ushort _CCCMaskValue = 0x8000;

            /// <summary>
            /// _CCC into states Validation Value
            /// </summary>
            private const ushort _CCCValidationValue = 0x8000;

            /// <summary>
            /// _CRC into States Mask Value
            /// </summary>
            private const ushort _CRCMaskValue = 0x8000;

            /// <summary>
            /// _CRC into States Validation Value
            /// </summary>
            private const ushort _CRCValidationValue = 0x8000;

            /// <summary>
            /// Compute state method
            /// </summary>
            /// <param name="untypedValues">untyped values</param> 
            /// <returns>computed state</returns>
            public virtual object ComputeState(IDictionary<string, object> untypedValues)
            {
                // CCC and CRC share one mask, 0x8000, which is bit 15. The state is true only when
                // bit 15 is set in both words. For example, CCC = 0x8003 and CRC = 0x8000 give
                // true, while CCC = 0x7FFF gives false. Both keys must be present and must hold
                // boxed ushort values, or the cast and the lookup will throw.
                bool stateDeviceControledByPS3 = ((ushort)untypedValues[_CCCParameterId] & _CCCMaskValue) == _CCCValidationValue &&
                    ((ushort)untypedValues[_CRCParameterId] & _CRCMaskValue) == _CRCValidationValue;

                return stateDeviceControledByPS3;
            }
        }

        /// <summary>
        /// Local mode forced
        /// </summary>
        public class LocalModeForcedComputation : StateDescriptorGeneric.IComputation
        {
            /// <summary>
            /// _Target speed into States Mask Value
            /// </summary>
            private const ushort _FLOTriggerValue = 129;

            /// <summary>
            /// _Target speed into States Mask Default Value
            /// </summary>
            private const ushort _IL1RDefaultMaskValue = 0x0001;

            /// <summary>
            /// Compute state method
            /// </summary>
            /// <param name="untypedValues">untyped values</param> 
            /// <returns>computed state</returns>
            public virtual object ComputeState(IDictionary<string, object> untypedValues)
            {
                bool stateLocalModeForced = false;

                // The keys read here (FLO, CMDC, IL1R, LRS8) must match the ids passed to
                // SetSourceParameterFullPathes for the LocalModeForced descriptor. Each value is
                // unboxed directly as ushort.
                ushort bitPos = (ushort)untypedValues[_FLOParameterId];
                ushort cmdcMode = (ushort)untypedValues[_CMDCParameterId];


                // Below 129, FLO selects no bit, so IL1R is not examined and only the LRS8 and
                // CMDC checks below can set the state.
                if (bitPos >= _FLOTriggerValue)
                {
                    // FLO counts bit positions upward from 129. For example, FLO = 131 gives
                    // triggerIdPos = 2 and statusMask = 1 << 2 = 4. Then IL1R = 0x0006 gives 6 & 4
                    // = 4, so the state is forced. From 145 on, FLO is past the 16 bits of IL1R and
                    // selects none of them.
                    int triggerIdPos = bitPos - _FLOTriggerValue;
                    int statusMask = _IL1RDefaultMaskValue << triggerIdPos;

                    ushort valTargetSpeed = (ushort)untypedValues[_IL1RParameterId];
                    stateLocalModeForced = triggerIdPos < 16 && (valTargetSpeed & statusMask) == statusMask ||
                        cmdcMode == 2;
                }

                // LRS8 bit 9 (512 = 0x0200), or CMDC = 2, forces the state true. This step only
                // ever sets true, so it never clears a true result from the FLO check.
                ushort valexternalForceLocal = (ushort)untypedValues[_LRS8ParameterId];
                if ((valexternalForceLocal & _LocalModeForcedLRS8MaskValue) == _LocalModeForcedLRS8MaskValue ||
                    cmdcMode == 2)
                {
                    stateLocalModeForced = true;
                }

                return stateLocalModeForced;
            }
        }

        /// <summary>
        /// Local Stop computatioon
        /// </summary>
        public class LocalStopComputation : StateDescriptorGeneric.IComputation
        {
             /// <summary>
            /// ETI into States Mask Value
            /// </summary>
            private const ushort _ETILocalStopMask = 0x1000;

            /// <summary>
            /// ETI into States Validation Value
            /// </summary>
            private const ushort _ETILocalStopValue = 0x1000;

            /// <summary>
            /// LRS4 into States Mask Value
            /// </summary>
            private const ushort _LRS4LocalStopMask = 0x8000;

            /// <summary>
            /// LRS4 into States Validation Value
            /// </summary>
            private const ushort _LRS4LocalStopValue = 0x8000;

            /// <summary>
            /// _HMIS injection braking
            /// </summary>
            private const ushort _HMISInjectionBreakingValue = 0x0001;

            /// <summary>
            /// _HMIS freewheel stop control
            /// </summary>
            private const ushort _HMISFreewheelStopControlValue = 0x0003;

            /// <summary>
            /// _HMIS fast stop
            /// </summary>
            private const ushort _HMISFastStopValue = 0x0008;

            /// <summary>
            /// _HMIS Power removal function has been activated
            /// </summary>
            private const ushort _HMISPowerRemovalFunctionHasBeenActivatedValue = 0x000C;

            public virtual object ComputeState(IDictionary<string, object> untypedValues)
            {
                bool stateLocalStop = false;

                // Local stop is an OR of three independent tests: ETI bit 12 (0x1000), LRS4 bit 15
                // (0x8000), or an HMIS code of 3, 8 or 12. Any one of them sets it, and none
                // clears it.
                ushort valeTI = (ushort)untypedValues[_ETIParameterId];
                if ((valeTI & _ETILocalStopMask) == _ETILocalStopValue)
                {
                    stateLocalStop = true;
                }

                ushort valLRS4 = (ushort)untypedValues[_LRS4ParameterId];
                if ((valLRS4 & _LRS4LocalStopMask) == _LRS4LocalStopValue)
                {
                    stateLocalStop = true;
                }

                // Here HMIS is compared as a number. UpdateStates instead compares the HMIS
                // attribute as text codes, so the two checks use different representations of the
                // same parameter.
                ushort valHMIS = (ushort)untypedValues[_HMISParameterId];
                if (valHMIS == _HMISFreewheelStopControlValue ||
                    valHMIS == _HMISFastStopValue || valHMIS == _HMISPowerRemovalFunctionHasBeenActivatedValue)
                {
                    stateLocalStop = true;
                }



                return stateLocalStop;
            }
        }
        #endregion Computation methods

        #endregion Methods
    }
}
