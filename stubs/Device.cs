// Stand-in for the CCP device driver (torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib and
// its CCP part). Not the maker's driver: a plain property table with range checks and the CCP
// session status bits, so that the plug-in can be run and tested without an ECU.
using System;
using System.Collections.Generic;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP.Enums;
using torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.PlatformObjects.Common.Resources;

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib
{
    /// <summary>
    /// The device as the platform base holds it.
    /// </summary>
    public interface _Device
    {
        /// <summary>
        /// Raised with the property name after a device property was written.
        /// </summary>
        event Action<string> PropertyValueChanged;

        bool GetPropertyValue(string propertyName, out object value);

        bool SetPropertyValue(string propertyName, object value);

        int Connect();

        int Disconnect();

        int ExecuteCommand(int commandId, ref object arg1, ref object arg2, ref object arg3, ref object arg4);

        void PutVariableDescription(object variableDescription, object context);
    }
}

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP
{
    /// <summary>
    /// The CCP part of the device.
    /// </summary>
    public interface ICcpPlatformBase
    {
        void VerifyPropertyValue(int propertyId, object value, ref object adjustedValue);

        int RsrcCALProtected();

        int RsrcDAQProtected();

        int RsrcPGMProtected();

        int RsrcCALAvailable();

        int RsrcDAQAvailable();

        int RsrcPGMAvailable();

        int EcuStateCal();

        int EcuStateDaq();

        int EcuStateResume();

        int EcuStateRun();

        int EcuStateStore();
    }

    /// <summary>
    /// Stand-in CCP device: a table of device properties, each kept in the type it starts with.
    /// </summary>
    public class CcpDevice : _Device, ICcpPlatformBase
    {
        /// <summary>The device command that activates data page freezing.</summary>
        public const int DataPageFreezingCommand = 44510;

        private const int MaskCal = 0x01;
        private const int MaskDaq = 0x02;
        private const int MaskResume = 0x04;
        private const int MaskStore = 0x40;
        private const int MaskRun = 0x80;
        private const int MaskPgm = 0x40;

        /// <summary>The session state reported while no connection is open.</summary>
        private const int StateUnknown = -1;

        private readonly Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "CCPVersion", "2.1" },
            { "ECUID", CommonResources.IDS_DEFAULT_VALUE },
            { "StationAddress", 0 },
            { "MasterIdentifier", 0x7E0 },
            { "ExtMasterID", 0 },
            { "SlaveIdentifier", 0x7E8 },
            { "ExtSlaveID", 0 },
            { "EvaluateACK", 0 },
            { "ACKTimeout", 100 * 10000 },
            { "QuickStartEnabled", 0 },
            { "StoreDAQEnabled", 0 },
            { "SelectedCSAlgorithm", "disabled" },
            { "MaxBlockSizeCS", 256 },
            { "ASAP1aExternalDll", "" },
            { "SeedKeyDllCal", "" },
            { "SeedKeyDllDaq", "" },
            { "SeedKeyDllPgm", "" },
            { "CCPByteOrder", "Motorola" },
            { "GetStatusEnabled", 0 },
            { "OverloadIndicationEnabled", 0 },
            { "SplitMeaArrayIntoBaseTypes", 0 },
            { "ReadXCPSettingsFromECU", 0 },
            { "PreferXCPSettingsFromECU", 0 },
            { "ReadXCPSettingsFromA2L", 0 },
            { "PreferXCPSettingsFromA2L", 0 },
            { "ProtocolLayerLoggingLevelCommunications", LogLevel.None },
            { "ProtocolLayerLoggingLevelConfig", LogLevel.None },
            { "LogFileDir", "" },
            { "MaxFileSize", 10 * 1024 * 1024 },
            { "TimeoutBuildChksum", 20000 },
            { "Timeout", 25 },
            { "RPAddress", 0 },
            { "RPAddressExt", 0 },
            { "WPAddress", 0 },
            { "WPAddressExt", 0 },
            { "S_StatusVal", 0 },
        };

        /// <summary>
        /// Allowed range of each verified property id; ids not listed here hold a path.
        /// </summary>
        private static readonly Dictionary<int, long[]> ranges = new Dictionary<int, long[]>
        {
            { 16777217, new long[] { 1, 0xFFFF } },                                      // checksum block size
            { 0x10000001, new long[] { 0, 0x1FFFFFFF } },                                // master identifier
            { (int)ehIdentifierSlave.nidIdentifierSlave, new long[] { 0, 0x1FFFFFFF } }, // slave identifier
            { (int)ehTimeout.nidTimeout, new long[] { 1, 65535 } },                      // command timeout, ms
            { (int)ehTimeout.nidTimeoutQueryBuildChecksum, new long[] { 1, 600000 } },   // build checksum timeout, ms
            { (int)CcpDeviceProperties.MaxFileSize, new long[] { 1024 * 1024, 2047L * 1024 * 1024 } },
            { 536969913, new long[] { 0, int.MaxValue } },                               // page address
            { 536969914, new long[] { 0, 0xFF } },                                       // page address extension
            { 536969915, new long[] { 0, 0xFFFF } },                                     // station address (16 bit)
        };

        private static readonly HashSet<int> pathIds = new HashSet<int>
        {
            16777227,
            (int)CcpDeviceProperties.LogFileDirectory,
        };

        private bool connected;

        /// <summary>Mask of the resources the ECU offers (CAL 0x01, DAQ 0x02, PGM 0x40).</summary>
        public int ResourceAvailabilityMask { get; set; }

        /// <summary>Mask of the resources the ECU protects (CAL 0x01, DAQ 0x02, PGM 0x40).</summary>
        public int ResourceProtectionMask { get; set; }

        /// <summary>What the last PutVariableDescription call handed over.</summary>
        public object VariableDescription { get; private set; }

        /// <summary>The context of the last PutVariableDescription call.</summary>
        public object VariableDescriptionContext { get; private set; }

        /// <summary>The commands executed so far, in order.</summary>
        public List<int> ExecutedCommands { get; } = new List<int>();

        public event Action<string> PropertyValueChanged;

        /// <summary>
        /// Reads a property; false for a name the device does not hold.
        /// </summary>
        public bool GetPropertyValue(string propertyName, out object value)
        {
            lock (properties)
            {
                return properties.TryGetValue(propertyName, out value);
            }
        }

        /// <summary>
        /// Writes a property, converted to the type it started with; false for an unknown name or
        /// a value that does not convert.
        /// </summary>
        public bool SetPropertyValue(string propertyName, object value)
        {
            lock (properties)
            {
                object old;
                if (!properties.TryGetValue(propertyName, out old))
                {
                    return false;
                }
                try
                {
                    properties[propertyName] = ConvertTo(value, old.GetType());
                }
                catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException)
                {
                    return false;
                }
            }
            PropertyValueChanged?.Invoke(propertyName);
            return true;
        }

        private static object ConvertTo(object value, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Convert.ToInt64(value));
            }
            if (value is uint && type == typeof(int))
            {
                return unchecked((int)(uint)value);
            }
            return Convert.ChangeType(value, type);
        }

        public int Connect()
        {
            connected = true;
            return 0;
        }

        public int Disconnect()
        {
            connected = false;
            return 0;
        }

        /// <summary>
        /// Runs a device command; non-zero for a command the device does not know and for one
        /// sent while no connection to the ECU is open.
        /// </summary>
        public int ExecuteCommand(int commandId, ref object arg1, ref object arg2, ref object arg3, ref object arg4)
        {
            if (commandId != DataPageFreezingCommand)
            {
                return unchecked((int)0x80004001);
            }
            if (!connected)
            {
                return unchecked((int)0x80004005);
            }
            ExecutedCommands.Add(commandId);
            return 0;
        }

        public void PutVariableDescription(object variableDescription, object context)
        {
            VariableDescription = variableDescription;
            VariableDescriptionContext = context;
        }

        /// <summary>
        /// Checks a value for a property id: a value out of range gives the nearest allowed one
        /// through adjustedValue; a value of the wrong kind or an invalid path throws.
        /// </summary>
        public void VerifyPropertyValue(int propertyId, object value, ref object adjustedValue)
        {
            if (pathIds.Contains(propertyId))
            {
                string path = value as string;
                if (path == null)
                {
                    throw new ArgumentException("The value must be a path.");
                }
                if (FileSystemHelper.FileHasInvalidChars(path))
                {
                    throw new ArgumentException("The path contains characters that are not allowed: " + path);
                }
                return;
            }
            long[] range;
            if (!ranges.TryGetValue(propertyId, out range))
            {
                return;
            }
            if (!(value is int || value is uint || value is long))
            {
                throw new ArgumentException("The value must be a number.");
            }
            long number = Convert.ToInt64(value);
            if (number < range[0])
            {
                adjustedValue = (int)range[0];
            }
            else if (number > range[1])
            {
                adjustedValue = (int)range[1];
            }
        }

        public int RsrcCALProtected() { return ResourceFlag(ResourceProtectionMask, MaskCal); }

        public int RsrcDAQProtected() { return ResourceFlag(ResourceProtectionMask, MaskDaq); }

        public int RsrcPGMProtected() { return ResourceFlag(ResourceProtectionMask, MaskPgm); }

        public int RsrcCALAvailable() { return ResourceFlag(ResourceAvailabilityMask, MaskCal); }

        public int RsrcDAQAvailable() { return ResourceFlag(ResourceAvailabilityMask, MaskDaq); }

        public int RsrcPGMAvailable() { return ResourceFlag(ResourceAvailabilityMask, MaskPgm); }

        public int EcuStateCal() { return SessionFlag(MaskCal); }

        public int EcuStateDaq() { return SessionFlag(MaskDaq); }

        public int EcuStateResume() { return SessionFlag(MaskResume); }

        public int EcuStateRun() { return SessionFlag(MaskRun); }

        public int EcuStateStore() { return SessionFlag(MaskStore); }

        private static int ResourceFlag(int mask, int bit)
        {
            return (int)((mask & bit) != 0 ? ECUStateFlag.ECU_FLAG_ENABLED : ECUStateFlag.ECU_FLAG_DISABLED);
        }

        private int SessionFlag(int bit)
        {
            if (!connected)
            {
                return StateUnknown;
            }
            object status;
            GetPropertyValue("S_StatusVal", out status);
            return (int)(((int)status & bit) != 0 ? ECUStateFlag.ECU_yes : ECUStateFlag.ECU_no);
        }
    }
}

namespace torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP.Enums
{
    public enum ehIdentifierSlave
    {
        nidIdentifierSlave = 0x10000002,
    }

    public enum ehTimeout
    {
        nidTimeout = 0x10000010,
        nidTimeoutQueryBuildChecksum = 0x10000011,
    }
}

namespace torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib
{
    public enum CcpDeviceProperties
    {
        LogFileDirectory = 0x10000020,
        MaxFileSize = 0x10000021,
    }

    public enum LogLevel
    {
        None,
        ProtocolData,
        ProtocolDebug,
        Full,
    }
}

namespace torneTec.Interfaces.Exceptions
{
    internal static class NamespaceMarker
    {
    }
}

namespace torneTec.Common.InterfaceDefinitions.ErrorManagement.ErrorCodes
{
    internal static class NamespaceMarker
    {
    }
}

namespace CDNGPlatformManagementInterfaces
{
    internal static class NamespaceMarker
    {
    }
}
