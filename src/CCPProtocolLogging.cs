/*
 * Exposes protocol-logging settings (communication level, configuration level, log directory and
 * maximum file size) as COM-visible, grid-bindable properties backed by a device extension's named
 * device properties. Each public property reads or writes one named device property through
 * basePlatform, translating enums or rewriting paths on the way, and raises PropertyChanged after
 * a write. The explicit interface members are the automation entry points: they marshal onto the
 * STA thread when needed, set an automation flag, check an AppDomain-wide veto, and then delegate
 * to the public property. Setters require the device to be disconnected, and automated callers get
 * exceptions where interactive callers are silently refused.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;

using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.PlatformObjects.Misc;
using torneTec.PlatformObjects.UITypeEditors;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;
using torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib;


namespace torneTec.PlatformObjects
{
    /// <summary>
    /// This class (CcpProtocolLogging) provides the CCP specific protocol logging settings
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmCalibrationPlatformProtocolLogging))]
    [Guid("CEC56687-5080-457F-8707-7CEC5BD75433")]
    public class CCPProtocolLogging : IPmCalibrationPlatformProtocolLogging, INotifyPropertyChanged
    {
        /// <summary>
        /// Source and sink for every setting; all reads and writes go through its named
        /// device-property accessors, and its IsAutomated flag decides whether a rejected value
        /// throws or is dropped.
        /// </summary>
        private DeviceExtensionBase basePlatform;

        /// <summary>
        /// Shared by all explicit interface members to re-enter themselves on the STA thread when
        /// called from another thread.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// Initializes a new instance of the CCPProtocolLogging class
        /// </summary>
        /// <param name="platform">the basePlatform for the device extension</param>
        public CCPProtocolLogging(DeviceExtensionBase platform)
        {
            basePlatform = platform;
        }


        #region IPmCalibrationPlatformProtocolLogging add-ins

        //---------------------------------
        // some private functions

        //dependend on the version of XCP, the definition of commslogging, configlogging has changed
        private ProtocolCommunicationLogging TranslateToCommsLog(LogLevel logLevel)
        {
            // The mapping is partial: LogLevel.Full and any other unlisted level read back as None
            // instead of failing.
            ProtocolCommunicationLogging retVal = new ProtocolCommunicationLogging();

            switch (logLevel)
            {
                case LogLevel.None:
                    retVal = ProtocolCommunicationLogging.None;
                    break;
                case LogLevel.ProtocolData:
                    retVal = ProtocolCommunicationLogging.ProtocolData;
                    break;
                case LogLevel.ProtocolDebug:
                    retVal = ProtocolCommunicationLogging.ProtocolAndPlatformDebug;
                    break;
                default:
                    retVal = ProtocolCommunicationLogging.None;
                    break;
            }

            return retVal;
        }

        //dependend on the version of XCP, the definition of commslogging, configlogging has changed
        private ProtocolConfigurationLogging TranslateToConfigLog(LogLevel logLevel)
        {
            // Only None and Full are mapped; ProtocolData, ProtocolDebug or any other stored level
            // reads back as None.
            ProtocolConfigurationLogging retVal = new ProtocolConfigurationLogging();

            switch (logLevel)
            {
                case LogLevel.None:
                    retVal = ProtocolConfigurationLogging.None;
                    break;
                case LogLevel.Full:
                    retVal = ProtocolConfigurationLogging.Full;
                    break;
                default:
                    retVal = ProtocolConfigurationLogging.None;
                    break;
            }
            return retVal;
        }

        //dependend on the version of XCP, the definition of commslogging, configlogging has changed
        private LogLevel Translate(ProtocolCommunicationLogging commsLogLevel)
        {
            // Reverse of TranslateToCommsLog for the setter; unlike the read direction, an
            // unlisted value throws, so nothing reaches the device.
            LogLevel retVal = new LogLevel();

            switch (commsLogLevel)
            {
                case ProtocolCommunicationLogging.None:
                    retVal = LogLevel.None;
                    break;
                case ProtocolCommunicationLogging.ProtocolData:
                    retVal = LogLevel.ProtocolData;
                    break;
                case ProtocolCommunicationLogging.ProtocolAndPlatformDebug:
                    retVal = LogLevel.ProtocolDebug;
                    break;
                default:
                    throw new ArgumentException("Invalid platform communication logging level: " + commsLogLevel.ToString(), "SetCommunication");
            }
            return retVal;
        }
        
        //dependend on the version of XCP, the definition of commslogging, configlogging has changed
        private LogLevel Translate(ProtocolConfigurationLogging configLogLevel)
        {
            // Reverse of TranslateToConfigLog for the setter; a value outside None and Full throws
            // before the device is touched.
            LogLevel retVal = new LogLevel();

            switch (configLogLevel)
            {
                case ProtocolConfigurationLogging.None:
                    retVal = LogLevel.None;
                    break;
                case ProtocolConfigurationLogging.Full:
                    retVal = LogLevel.Full;
                    break;
                default:
                    throw new ArgumentException("Invalid platform configuration logging level: " + configLogLevel.ToString(), "SetConfiguration");
            }
            return retVal;
        }

        //error handling
        private void EvalBool(bool ok)
        {
            // Turns a false result from the device property accessors into a message-less
            // ArgumentException, so callers never continue after a failed read or write.
            if (ok == false)
            {
                throw new ArgumentException();
            }
        }


        /// <summary>
        /// other platform properties:
        /// gets the state of the connection
        /// </summary>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get
            {
                // Defaults to Disconnected, so any exception from the platform is reported as a
                // disconnected state instead of reaching the caller.
                ConnectionState retVal = ConnectionState.Disconnected;

                try            
                {
                    retVal = basePlatform.ConnectionState;
                }
                catch (Exception)
                {
                    //ignorieren;
                }

                return retVal;
            }
        }



        #endregion

        #region grid properties

        ProtocolCommunicationLogging IPmCalibrationPlatformProtocolLogging.Communication
        {
            get
            {
                // Automation callers on another thread are re-dispatched through the STA invoker,
                // which calls this same member again on the right thread.
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call(new STAInvoker.STACallWrapper<ProtocolCommunicationLogging>(() => ((IPmCalibrationPlatformProtocolLogging)this).Communication));
                // The automation flag wraps the call to the public property, whose checks use
                // basePlatform.IsAutomated to decide whether to throw.
                using (new AutomationFlag(true))
                    return Communication;
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The value is passed separately to the wrapper, and the method returns right
                    // after, so the veto check and the write happen only once, inside the
                    // marshalled call.
                    m_STAInvoker.Call(new STAInvoker.STACallWrapperVoid<ProtocolCommunicationLogging>(newValue => ((IPmCalibrationPlatformProtocolLogging)this).Communication = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    // A host can veto automated configuration through AppDomain data. Only a
                    // two-element array whose first item is false blocks the write. For example,
                    // {false, "locked"} throws InvalidOperationException("locked"), while {false,
                    // null}, {true, ...} or an array of any other length lets the write proceed.
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (data != null)
                    { //protect against wrong parameters
                        if (data.Length == 2 && data[0] is bool && ((bool)data[0]) == false)
                        {
                            string tmp = data[1] as string;
                            if (tmp != null)
                                throw new System.InvalidOperationException(tmp);
                        }
                    }
                    // If there is no data available can continue setting of the parameter value
                    Communication = value;
                }
            }
        }

        /// <summary>
        /// gets / sets the protocol logging communication.
        /// connected: GET: If not connected the getter raises an error because the lastly used settings are not known.
        /// connected: SET: no value can be set if connected.
        /// </summary>
        [SortOrder(-2)]
        [LocalizableDisplayName("XCP_PLATFORM_PROTLOG_COMM_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [LocalizableDescription("CAN_PLATFORM_PROTLOG_COMM_DESCRIPTION", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [HelpID(50360367)]
        public ProtocolCommunicationLogging Communication
        {
            get
            {
                // The device stores a LogLevel; the direct cast throws if the stored object is
                // some other type.
                object ret_LogLevel = null;
                bool ok = basePlatform.GetDevicePropertyValue("ProtocolLayerLoggingLevelCommunications", out ret_LogLevel);
                EvalBool(ok);
                return TranslateToCommsLog((LogLevel)(ret_LogLevel));
            }
            set
            {
                // Refuses the write while connected, before any translation or device access
                // happens.
                basePlatform.CheckDeviceStateDisconnected();
                // Translating first means an out-of-range enum value throws before the device
                // property is changed.
                LogLevel logLevel = Translate(value);
                bool ok = basePlatform.SetDevicePropertyValue("ProtocolLayerLoggingLevelCommunications", logLevel);
                EvalBool(ok);
                // Raised only after a successful write, because EvalBool throws on failure.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Communication"));
                }
            }
        }

        /// <summary>
        /// Same STA marshalling, automation flag and AppDomain veto as the Communication interface
        /// member, applied to the configuration level.
        /// </summary>
        ProtocolConfigurationLogging IPmCalibrationPlatformProtocolLogging.Configuration
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call(new STAInvoker.STACallWrapper<ProtocolConfigurationLogging>(() => ((IPmCalibrationPlatformProtocolLogging)this).Configuration));
                using (new AutomationFlag(true))
                    return Configuration;
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new STAInvoker.STACallWrapperVoid<ProtocolConfigurationLogging>(newValue => ((IPmCalibrationPlatformProtocolLogging)this).Configuration = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (data != null)
                    { //protect against wrong parameters
                        if (data.Length == 2 && data[0] is bool && ((bool)data[0]) == false)
                        {
                            string tmp = data[1] as string;
                            if (tmp != null)
                                throw new System.InvalidOperationException(tmp);
                        }
                    }
                    // If there is no data available can continue setting of the parameter value
                    Configuration = value;
                }
            }
        }

        /// <summary>
        /// gets / sets the protocol logging configuration.
        /// connected: GET: If not connected the getter raises an error because the lastly used settings are not known.
        /// connected: SET: no value can be set if connected.
        /// </summary>
        [SortOrder(-1)]
        [LocalizableDisplayName("XCP_PLATFORM_PROTLOG_CONF_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [LocalizableDescription("CCP_PLATFORM_PROTLOG_CONF_DESCRIPTION", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [HelpID(50360368)]
        public ProtocolConfigurationLogging Configuration
        {
            get
            {
                object ret_LogLevel = null;
                // Uses a separate device property from Communication, so the two levels are stored
                // and read independently.
                bool ok = basePlatform.GetDevicePropertyValue("ProtocolLayerLoggingLevelConfig", out ret_LogLevel);
                EvalBool(ok);
                return TranslateToConfigLog((LogLevel)(ret_LogLevel));
            }
            set
            {
                // Disconnected check comes first, so a connected device rejects the change even
                // for a valid value.
                basePlatform.CheckDeviceStateDisconnected();
                LogLevel logLevel = Translate(value);
                bool ok = basePlatform.SetDevicePropertyValue("ProtocolLayerLoggingLevelConfig", logLevel);
                EvalBool(ok);
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Configuration"));
                }
            }
        }

        /// <summary>
        /// Automation entry for the log directory; after the veto check it delegates to the public
        /// property, whose validation path throws only when automated.
        /// </summary>
        string IPmCalibrationPlatformProtocolLogging.LogFilesDirectoryName
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call(new STAInvoker.STACallWrapper<string>(() => ((IPmCalibrationPlatformProtocolLogging)this).LogFilesDirectoryName));
                using (new AutomationFlag(true))
                    return LogFilesDirectoryName;
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new STAInvoker.STACallWrapperVoid<string>(newValue => ((IPmCalibrationPlatformProtocolLogging)this).LogFilesDirectoryName = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (data != null)
                    { //protect against wrong parameters
                        if (data.Length == 2 && data[0] is bool && ((bool)data[0]) == false)
                        {
                            string tmp = data[1] as string;
                            if (tmp != null)
                                throw new System.InvalidOperationException(tmp);
                        }
                    }
                    // If there is no data available can continue setting of the parameter value
                    LogFilesDirectoryName = value;
                }
            }
        }

        /// <summary>
        /// Automation entry for the size in bytes, not the megabyte value shown in the grid.
        /// </summary>
        int IPmCalibrationPlatformProtocolLogging.MaximumFileSize
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                    return m_STAInvoker.Call(new STAInvoker.STACallWrapper<int>(() => ((IPmCalibrationPlatformProtocolLogging)this).MaximumFileSize));
                using (new AutomationFlag(true))
                    return MaximumFileSize;
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new STAInvoker.STACallWrapperVoid<int>(newValue => ((IPmCalibrationPlatformProtocolLogging)this).MaximumFileSize = newValue), value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (data != null)
                    { //protect against wrong parameters
                        if (data.Length == 2 && data[0] is bool && ((bool)data[0]) == false)
                        {
                            string tmp = data[1] as string;
                            if (tmp != null)
                                throw new System.InvalidOperationException(tmp);
                        }
                    }
                    // If there is no data available can continue setting of the parameter value
                    MaximumFileSize = value;
                }
            }
        }

        /// <summary>
        /// gets / sets the LogFileDirectory of the protocol logging configuration.
        /// 
        /// Do not derive setting verification from specified Device (i.e. Connected Platform setter will succeed and getter
        /// will return specified path).
        /// 
        /// Make Platform setter API conform by allowing "invalid" values and throwing only when automated.
        /// </summary>
        [SortOrder(-4)]
        [LocalizableDisplayName("XCP_PLATFORM_PROTLOG_DIR_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_PROTLOG_DIR_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [HelpID(50360369)]
        [Editor(typeof(LogFilesDirectoryDialogUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string LogFilesDirectoryName
        {
            get
            {
                Object ret_Name = null;
                // The device stores the path with a placeholder variable instead of the default
                // path; the getter expands it back for display.
                bool ok = basePlatform.GetDevicePropertyValue("LogFileDir", out ret_Name);                
                EvalBool(ok);
                // A null or non-string stored value is not handled here; a null string would fail
                // at the Contains call below.
                String str = ((String)ret_Name);
                
                // substitute variable of default path if any
                if (str.Contains(LogFilePathConverter.DefaultPathVariable))
                {
                    // Example: a stored "<var>\\CCP" with DefaultPathVariable "<var>" reads back
                    // as DefaultPath followed by "\\CCP".
                    str = str.Replace(LogFilePathConverter.DefaultPathVariable, LogFilePathConverter.DefaultPath);
                }
                return str;
            }
            set
            {
                // Disconnected check runs before any rewriting, so a connected device rejects the
                // change before the value is inspected.
                basePlatform.CheckDeviceStateDisconnected();

                // remove double backslashs
                if (!String.IsNullOrEmpty(value))
                {
                    // Collapses each pair of backslash characters into one; for example a text of
                    // C:, two backslashes and Logs becomes C:\Logs.
                    value = value.Replace("\\\\", "\\");
                }

                // devVal is what gets stored. It starts as the user's text and is rewritten below
                // to carry the placeholder variable.
                bool StringValIsValid = true;
                object devVal = value;
                object verifiedValue = null;

                // Contains is checked case-insensitively, but Replace is case-sensitive, so the
                // placeholder is substituted only where the default path appears with its exact
                // casing.
                if (value != null && value.ToLowerInvariant().Contains(LogFilePathConverter.DefaultPath.ToLowerInvariant()))
                {
                    devVal = value.Replace(LogFilePathConverter.DefaultPath, LogFilePathConverter.DefaultPathVariable);
                }
                else if (String.IsNullOrWhiteSpace(value) || value.Equals(LogFilePathConverter.DefaultPathVariable, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Null, empty, whitespace-only text, or text equal to the placeholder in any
                    // casing is stored as the bare placeholder, i.e. the default directory.
                    devVal = LogFilePathConverter.DefaultPathVariable;
                }
                
                // file has invalid characters
                if (FileSystemHelper.FileHasInvalidChars(value)) StringValIsValid = false;

                // Device verification runs only for text that failed the invalid-character check.
                // StringValIsValid stays false whether or not verification throws, so such text is
                // never written.
                if (!StringValIsValid)
                {
                    try
                    {
                        ((ICcpPlatformBase)basePlatform.Device).VerifyPropertyValue((int)CcpDeviceProperties.LogFileDirectory, devVal, ref verifiedValue);
                    }
                    catch (Exception e)
                    {
                        // Rethrowing through ExceptionDispatchInfo keeps the original stack trace
                        // for automated callers.
                        if (basePlatform.IsAutomated)
                        {
                            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
                        }
                        else
                        {
                            // Interactive use swallows the verification error; the value is
                            // dropped but PropertyChanged still fires below.
                            StringValIsValid = false;
                        }
                    }
                }

                bool ok = false;
                if (StringValIsValid != false)
                {
                    // Reached only for text without invalid characters; EvalBool throws if the
                    // device rejects the write.
                    ok = basePlatform.SetDevicePropertyValue("LogFileDir", devVal);
                    EvalBool(ok);
                }

                if ((!StringValIsValid) || (!ok))
                {
                    // Automated callers get an ArgumentException for a value that was dropped;
                    // interactive callers get no error.
                    if (basePlatform.IsAutomated)
                        throw new ArgumentException();
                }

                // Raised even when nothing was written, so a bound grid re-reads the device value
                // and reverts its display.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("LogFilesDirectoryName"));
                }
            }
        }
        
        /// <summary>
        /// gets / sets the Maximum file size change in 1 MB steps
        /// </summary>
        [SortOrder(-8)]
        [LocalizableDisplayName("XCP_PLATFORM_PROTLOG_MAXSIZ_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_PROTLOG_MAXSIZ_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [HelpID(50360370)]
        [Unit("MB")]
        public int MaxFileSizeForGrid
        {
            get
            {
                // Integer division truncates: 5,500,000 bytes shows as 5 MB, and anything under
                // 1,048,576 bytes shows as 0.
                return (MaximumFileSize / 1024 / 1024);
            }
            set
            {
                // Converts megabytes to bytes in int arithmetic; inputs of 2048 or more exceed the
                // int range. MaximumFileSize raises its own notification, so the grid gets one
                // more here.
                MaximumFileSize = value * 1024 * 1024;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("MaxFileSizeForGrid"));
                }
            }
        }

        /// <summary>
        /// gets / sets the Maximum file size change
        /// </summary>
        [Browsable(false)]
        public int MaximumFileSize
        {
            get
            {
                object ret_Size;
                bool ok = basePlatform.GetDevicePropertyValue("MaxFileSize", out ret_Size);
                EvalBool(ok);
                // The stored size is in bytes and is unboxed directly, so the stored object must
                // be an int.
                return (int)ret_Size;
            }
            set
            {
                // The disconnected check precedes verification, so a connected device is refused
                // before the device is asked about the value.
                basePlatform.CheckDeviceStateDisconnected();

                object devVal = value;
                object verifiedValue = null;

                bool valueIsValid = true;

                // The device checks the size and may throw for a value it cannot take, or return a
                // substitute in verifiedValue.
                try
                {
                    ((ICcpPlatformBase)basePlatform.Device).VerifyPropertyValue((int)CcpDeviceProperties.MaxFileSize, devVal, ref verifiedValue);
                }
                catch (Exception e)
                {
                    // Automated callers get the device's own exception with its original stack
                    // trace; interactive callers skip the write.
                    if (basePlatform.IsAutomated)
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
                    else
                        valueIsValid = false;
                }

                if (valueIsValid)
                {
                    // A non-null verifiedValue means the device proposed a replacement. Automation
                    // rejects the request outright, while interactive use stores the device's
                    // value instead of the user's.
                    if (verifiedValue != null)
                    {
                        if (basePlatform.IsAutomated)
                            throw new ArgumentException();
                        devVal = verifiedValue; // value is not valid (but casteable)
                    }

                    // Writes either the caller's value or the device-proposed replacement; a false
                    // result becomes an ArgumentException.
                    bool ok = basePlatform.SetDevicePropertyValue("MaxFileSize", devVal);
                    EvalBool(ok);
                }

                if (this.PropertyChanged != null)
                {
                    // Notifies under the grid property's name, since MaximumFileSize is hidden
                    // from the grid. It is raised even when the value was dropped, so the display
                    // refreshes.
                    this.PropertyChanged(this, new PropertyChangedEventArgs("MaxFileSizeForGrid"));
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// event is raised when any property has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

    }
}
