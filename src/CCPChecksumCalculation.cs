/*
 * Exposes the checksum settings of a CCP platform to a property grid and to COM automation:
 * whether checksum calculation is on, the algorithm, the maximum block size and the path of a user
 * DLL. Each public property reads or writes a named device property through the owning CCPPlatform
 * and passes the success flag to EvalBool. On write it first calls CheckDeviceStateDisconnected
 * and afterwards raises PropertyChanged. The explicit IPmCCPChecksumCalculation members are the
 * automation entry points. They move the call to the STA invoker's thread when needed, run inside
 * an AutomationFlag scope, refuse writes when the app domain marks configuration as not allowed,
 * and then delegate to the public properties. Algorithm and UseChecksumCalculation share one
 * device property, where the text "disabled" means off, and lastSelectedChecksumType remembers the
 * algorithm across switching off and on.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using System.Drawing.Design;

using torneTec.Interfaces.Exceptions;
using torneTec.Common.Automation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;
using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// torneTec.PlatformObjects.CCPChecksumCalculation 
    /// Object represents the torneTec.PlatformManagement.Automation.PmCCPChecksumCalculation object interface for the automation.
    /// 
    /// Object is not registered separately because it is part of the CCPPlatform object (s.b.).
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmCCPChecksumCalculation))]
    [Guid("C61E25BF-5154-4E8F-9FBD-6C3ED5506C9F")]
    public class CCPChecksumCalculation : IPmCCPChecksumCalculation, INotifyPropertyChanged
    {
        /// <summary>
        /// Owning platform. Every read and write of a setting goes through its device property
        /// accessors, and it is not checked for null here, so a null argument fails on the first
        /// property access.
        /// </summary>
        private CCPPlatform platform;
        /// <summary>
        /// Algorithm to restore when calculation is switched back on, and the value Algorithm
        /// reports while the device property reads "disabled". It lives only in this object, starts
        /// as CRC_32 and is updated only when UseChecksumCalculation is set to false.
        /// </summary>
        private CCPChecksumCalculationType lastSelectedChecksumType;
        /// <summary>
        /// Per-instance invoker the explicit interface members use to decide whether a call must
        /// move to another thread, and to make that call.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        #region constructor

        ///<summary>CCPChecksumCalculation default constructor</summary>
        public CCPChecksumCalculation(CCPPlatform platform)
        {
            // Nothing is read from the device here; the first device access happens on the first
            // property get or set.
            this.platform = platform;

            // default value
            this.lastSelectedChecksumType = CCPChecksumCalculationType.CRC_32;
        }

        #endregion

        #region generic properties

        /// <summary>
        /// Gets the current connection state of the underlying platform.
        /// </summary>
        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            // Any failure to read the platform state is reported as offline, so this getter never
            // throws. Property-grid bindings keyed on Disconnected use this value.
            get
            {
                ConnectionState state = ConnectionState.Disconnected;
                try
                {
                    state = platform.ConnectionState;
                }
                catch (Exception)
                {
                }
                return state;
            }
        }

        #endregion

        #region generic functions

        /// <summary>
        /// Maps the device's algorithm text to the enum. Matching uses string.Equals, so it is
        /// exact and case-sensitive: "crc_32" throws ArgumentException. The text "disabled" has no
        /// enum value of its own and yields lastSelectedChecksumType, which is how Algorithm
        /// reports a remembered type while calculation is off. For example, after switching off
        /// while ADD_22 was active, reading Algorithm returns ADD_22.
        /// </summary>
        private CCPChecksumCalculationType Translate(string algorithm)
        {
            CCPChecksumCalculationType type = CCPChecksumCalculationType.CRC_32;
            if (algorithm.Equals("user defined (DLL)"))
            {
                type = CCPChecksumCalculationType.UserDefinedDLL;
            }
            else if(algorithm.Equals("disabled"))
            {
                // The remembered type, CRC_32 until calculation is first switched off, stands in
                // for "disabled".
                type = lastSelectedChecksumType;
            }
            else if (algorithm.Equals("ADD_11"))
            {
                type = CCPChecksumCalculationType.ADD_11;
            }
            else if (algorithm.Equals("ADD_12"))
            {
                type = CCPChecksumCalculationType.ADD_12;
            }
            else if (algorithm.Equals("ADD_14"))
            {
                type = CCPChecksumCalculationType.ADD_14;
            }
            else if (algorithm.Equals("ADD_22"))
            {
                type = CCPChecksumCalculationType.ADD_22;
            }
            else if (algorithm.Equals("ADD_24"))
            {
                type = CCPChecksumCalculationType.ADD_24;
            }
            else if (algorithm.Equals("ADD_44"))
            {
                type = CCPChecksumCalculationType.ADD_44;
            }
            else if (algorithm.Equals("CRC_16"))
            {
                type = CCPChecksumCalculationType.CRC_16;
            }
            else if (algorithm.Equals("CRC16_CITT") || algorithm.Equals("CRC_16_CITT"))
            {
                // Both spellings are accepted on read, but the reverse mapping writes only
                // "CRC16_CITT". A device value of "CRC_16_CITT" therefore becomes "CRC16_CITT"
                // once it is read through Algorithm and written back.
                type = CCPChecksumCalculationType.CRC_16_CITT;
            }
            else if (algorithm.Equals("CRC_16_CITT_REVERSE"))
            {
                type = CCPChecksumCalculationType.CRC_16_CITT_REVERSE;
            }
            else if (algorithm.Equals("CRC_32"))
            {
                type = CCPChecksumCalculationType.CRC_32;
            }
            else
            {
                // Any text not listed ends here, including an empty string. The Algorithm getter
                // passes this exception on, and so does switching UseChecksumCalculation off,
                // because that setter reads Algorithm first.
                throw new ArgumentException("Invalid argument value.");
			}
			return type;
        }

        /// <summary>
        /// Inverse mapping used when writing SelectedCSAlgorithm. It never produces "disabled",
        /// because every listed case overwrites the initial text; switching off is written directly
        /// by UseChecksumCalculation. An enum value outside the list, such as one cast from an
        /// out-of-range integer, throws ArgumentException before anything is written to the device.
        /// </summary>
        private string Translate(CCPChecksumCalculationType type)
        {
            string algorithm = "disabled";
            switch (type)
            {
                case CCPChecksumCalculationType.UserDefinedDLL:
                    algorithm = "user defined (DLL)";
                    break;
                case CCPChecksumCalculationType.ADD_11:
                    algorithm = "ADD_11";
                    break;
                case CCPChecksumCalculationType.ADD_12:
                    algorithm = "ADD_12";
                    break;
                case CCPChecksumCalculationType.ADD_14:
                    algorithm = "ADD_14";
                    break;
                case CCPChecksumCalculationType.ADD_22:
                    algorithm = "ADD_22";
                    break;
                case CCPChecksumCalculationType.ADD_24:
                    algorithm = "ADD_24";
                    break;
                case CCPChecksumCalculationType.ADD_44:
                    algorithm = "ADD_44";
                    break;
                case CCPChecksumCalculationType.CRC_16:
                    algorithm = "CRC_16";
                    break;
                case CCPChecksumCalculationType.CRC_16_CITT:
                    algorithm = "CRC16_CITT";
                    break;
                case CCPChecksumCalculationType.CRC_16_CITT_REVERSE:
                    algorithm = "CRC_16_CITT_REVERSE";
                    break;
                case CCPChecksumCalculationType.CRC_32:
                    algorithm = "CRC_32";
                    break;
                default:
                    throw new ArgumentException("Invalid argument value.");
            }
            return algorithm;
        }
        #endregion

        #region IPmCCPChecksumCalculation members

        #region IPmCCPChecksumCalculation properties

        /// <summary>
        /// Gets or sets the check sum algorithm - CCPChecksumCalculationType.
        /// </summary>
        CCPChecksumCalculationType IPmCCPChecksumCalculation.Algorithm
        {
            get
            {
                // When the current thread is not the invoker's, the same explicit member is called
                // again through the invoker and its result returned, so the body below runs on the
                // invoker's thread.
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<CCPChecksumCalculationType>(delegate { return ((IPmCCPChecksumCalculation)this).Algorithm; });
                }
                // The flag scope wraps only the delegation to the public property and is disposed
                // on exit, even when the device read throws.
                using (new AutomationFlag(true))
                {
                    return Algorithm;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The value is handed to the invoker's delegate. The return that follows stops
                    // this thread from also running the body, which would apply the value a second
                    // time.
                    m_STAInvoker.Call<CCPChecksumCalculationType>(delegate(CCPChecksumCalculationType v) { ((IPmCCPChecksumCalculation)this).Algorithm = v; }, value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    // See if configuration is allowed (bug 17400)
                    object[] allowedData = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    // Writes are blocked only when the app domain entry is a two-element array
                    // whose first item is the boolean false and whose second is a string. For
                    // example, { false, "busy" } throws InvalidOperationException("busy"), while a
                    // missing entry, another length, or { false, null } lets the write proceed.
                    if (allowedData != null && allowedData.Length == 2 && allowedData[0] is bool && (bool)allowedData[0] == false)
                    {
                        // Configuration not allow. allowedData[1] says why.
                        String txt = allowedData[1] as String;
                        if (txt != null)
                        {
                            throw new InvalidOperationException(txt);
                        }
                    }

                    // Delegating to the public setter adds its disconnected-state check, the
                    // device write and the PropertyChanged event.
                    Algorithm = value;
                }
            }
        }


        /// <summary>
        /// Gets or sets the full path name of a user DLL to calculate the checksum.
        /// </summary>
        string IPmCCPChecksumCalculation.ChecksumDLLFullPath
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same thread hand-off as the Algorithm getter. None of the getters consult
                    // the configuration-allowed entry.
                    return m_STAInvoker.Call<string>(delegate { return ((IPmCCPChecksumCalculation)this).ChecksumDLLFullPath; });
                }
                using (new AutomationFlag(true))
                {
                    return ChecksumDLLFullPath;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call<string>(delegate(string v) { ((IPmCCPChecksumCalculation)this).ChecksumDLLFullPath = v; }, value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    // See if configuration is allowed (bug 17400)
                    object[] allowedData = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    // Same configuration gate as for Algorithm, applied before the path reaches
                    // device verification.
                    if (allowedData != null && allowedData.Length == 2 && allowedData[0] is bool && (bool)allowedData[0] == false)
                    {
                        // Configuration not allow. allowedData[1] says why.
                        String txt = allowedData[1] as String;
                        if (txt != null)
                        {
                            throw new InvalidOperationException(txt);
                        }
                    }

                    // Whether a rejected or corrected path is thrown or applied is decided in the
                    // public setter by platform.IsAutomated.
                    ChecksumDLLFullPath = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum block size of a checksum calculation block.
        /// </summary>
        int IPmCCPChecksumCalculation.MaximumBlockSize
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<int>(delegate { return ((IPmCCPChecksumCalculation)this).MaximumBlockSize; });
                }
                using (new AutomationFlag(true))
                {
                    return MaximumBlockSize;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call<int>(delegate(int v) { ((IPmCCPChecksumCalculation)this).MaximumBlockSize = v; }, value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    // See if configuration is allowed (bug 17400)
                    object[] allowedData = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    // Same gate again. A blocked write never reaches the device verification in
                    // the public setter.
                    if (allowedData != null && allowedData.Length == 2 && allowedData[0] is bool && (bool)allowedData[0] == false)
                    {
                        // Configuration not allow. allowedData[1] says why.
                        String txt = allowedData[1] as String;
                        if (txt != null)
                        {
                            throw new InvalidOperationException(txt);
                        }
                    }

                    // The public setter verifies the size with the device before writing it; see
                    // its handling of correctedValue.
                    MaximumBlockSize = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the information if calculating the checksum should be used.
        /// </summary>
        bool IPmCCPChecksumCalculation.UseChecksumCalculation
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    return m_STAInvoker.Call<bool>(delegate { return ((IPmCCPChecksumCalculation)this).UseChecksumCalculation; });
                }
                using (new AutomationFlag(true))
                {
                    return UseChecksumCalculation;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Marshalled like the other setters, so the gate and the remembering of the
                    // algorithm happen on the invoker's thread.
                    m_STAInvoker.Call<bool>(delegate(bool v) { ((IPmCCPChecksumCalculation)this).UseChecksumCalculation = v; }, value);
                    return;
                }
                using (new AutomationFlag(true))
                {
                    // See if configuration is allowed (bug 17400)
                    object[] allowedData = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (allowedData != null && allowedData.Length == 2 && allowedData[0] is bool && (bool)allowedData[0] == false)
                    {
                        // Configuration not allow. allowedData[1] says why.
                        String txt = allowedData[1] as String;
                        if (txt != null)
                        {
                            throw new InvalidOperationException(txt);
                        }
                    }

                    // Switching off through automation also records the current algorithm in
                    // lastSelectedChecksumType, as the public setter does.
                    UseChecksumCalculation = value;
                }
            }
        }

		#endregion

		#region INotifyPropertyChanged Members
		///<summary>PropertyChanged</summary>
		public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region GUI and automation properties
        /// <summary>
        /// Gets or sets the information if calculating the checksum should be used.
        /// </summary>
        [SortOrder(55)]
        [LocalizableDisplayName("XCP_PLATFORM_CS_USE_CHECKSUM_CALCULATION_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_CS_USE_CHECKSUM_CALCULATION_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [DependencyInvokeBindingAttribute("ConnectionState", ConnectionState.Disconnected)]
        [HelpID(50360380)]
        [DependencyMasterAttribute("55D10372-B3F9-4de5-BD58-1BA3CB835E84")]
        public bool UseChecksumCalculation
        {
            get
            {
                object value;
                // The on/off state is not stored on its own. It is derived from
                // SelectedCSAlgorithm, so any text other than "disabled" reads as on.
                bool hr = platform.GetDevicePropertyValue("SelectedCSAlgorithm", out value);
                // The success flag goes to EvalBool before value is cast to string.
                platform.EvalBool(hr);
                // The cast assumes the device returns a string for this property.
                return !((string)value).Equals("disabled");
            }
            set
            {
                // Runs first, ahead of both remembering the current algorithm and the device
                // write.
                platform.CheckDeviceStateDisconnected();

                bool hr = false;

                if (value == false)
                {
                    // Captured before "disabled" is written, because afterwards Algorithm would
                    // return the remembered value instead of the active one. If calculation is
                    // already off, Algorithm returns lastSelectedChecksumType itself, so switching
                    // off twice keeps the earlier choice. For example: ADD_14 active, off, off
                    // again, then on writes "ADD_14".
                    lastSelectedChecksumType = Algorithm;
                    hr = platform.SetDevicePropertyValue("SelectedCSAlgorithm", "disabled");
                }
                else
				{
					// Turning on writes the remembered algorithm, which is CRC_32 if calculation
					// was never switched off through this object.
					string translatedAlgorithm = Translate(lastSelectedChecksumType);
					hr = platform.SetDevicePropertyValue("SelectedCSAlgorithm", translatedAlgorithm);
                }

                // A single EvalBool covers whichever branch ran.
                platform.EvalBool(hr);

                // Raised only after EvalBool has been called; the null check skips it when no
                // handler is attached.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("UseChecksumCalculation"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the check sum algorithm - CCPChecksumCalculationType.
        /// </summary>
        [SortOrder(50)]
        [LocalizableDisplayName("CS_ALGORITHM_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("CS_ALGORITHM_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [HelpID(50360358)]
        [DependencyInvokeBindingAttribute("ConnectionState", ConnectionState.Disconnected)]
        [DependencyBinding("55D10372-B3F9-4de5-BD58-1BA3CB835E84", true)]
        public CCPChecksumCalculationType Algorithm
        {
            get
            {
                object value;
                bool hr = platform.GetDevicePropertyValue("SelectedCSAlgorithm", out value);
                platform.EvalBool(hr);
                // Goes through the string Translate, so a device value of "disabled" yields
                // lastSelectedChecksumType instead of an error.
                return Translate((string)value);
            }
            set
            {
                platform.CheckDeviceStateDisconnected();

                string translatedAlgorithm = Translate(value);
                // Writing any algorithm name replaces "disabled" in the shared device property.
                // Setting Algorithm while calculation is off therefore also turns it on, and
                // lastSelectedChecksumType stays unchanged.
                bool hr = platform.SetDevicePropertyValue("SelectedCSAlgorithm", translatedAlgorithm);
                platform.EvalBool(hr);

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Algorithm"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum block size of a checksum calculation block.
        /// </summary>
        [SortOrder(30)]
        [LocalizableDisplayName("CS_BLK_SIZ_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("CS_BLK_SIZ_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [DependencyInvokeBindingAttribute("ConnectionState", ConnectionState.Disconnected)]
        [DisplayFormat(DisplayFormat.IntegerHex)]
        [HelpID(50360359)]
        [DependencyBinding("55D10372-B3F9-4de5-BD58-1BA3CB835E84", true)]
        public int MaximumBlockSize
        {
            get
            {
                object value;
                bool hr = platform.GetDevicePropertyValue("MaxBlockSizeCS", out value);
                platform.EvalBool(hr);
                // Unboxing cast: the device value must be a boxed int, otherwise
                // InvalidCastException is thrown.
                return (int)value;
            }
            // The device checks the value first. If the check throws, automation callers get the
            // original exception with its stack trace. Interactive callers have nothing written. A
            // non-null correctedValue means the device proposed another value: automation rejects
            // it with ArgumentException, and the grid stores the proposed value instead.
            set
            {
                // As in the other setters, the disconnected check comes before verification and
                // writing.
                platform.CheckDeviceStateDisconnected();

                // try to verify the value
                object val = value;
                // Starts as null, so a null after the call means the device accepted val
                // unchanged.
                object correctedValue = null;
                bool validated = true;
                try
                {
                    ((ICcpPlatformBase)platform.Device).VerifyPropertyValue(16777217, val, ref correctedValue);
                }
                catch (Exception ex)
                {
                    if (platform.IsAutomated)
                    {
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    }

                    // Reached only for interactive callers. Nothing is written, but the event
                    // below is still raised.
                    validated = false;
                }

                if (validated)
                {
                    if (correctedValue != null)
                    {
                        if (platform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        else
                        {
                            // The device's proposal, not the value typed in, is what gets written
                            // below.
                            val = correctedValue;
                        }
                    }

                    bool hr = platform.SetDevicePropertyValue("MaxBlockSizeCS", val);
                    platform.EvalBool(hr);
                }

                // Raised even when verification failed and nothing was written, so listeners are
                // notified although the stored value is unchanged.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("MaximumBlockSize"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the full path name of a user DLL to calculate the checksum.
        /// </summary>
        [SortOrder(40)]
        [LocalizableDisplayName("CS_PATH_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("CS_PATH_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [DependencyInvokeBindingAttribute("ConnectionState", ConnectionState.Disconnected)]
        [Editor(typeof(UITypeEditors.PathDialogUIEditor), typeof(UITypeEditor))]
        [HelpID(50360360)]
        [DependencyBinding("55D10372-B3F9-4de5-BD58-1BA3CB835E84", true)]
        public string ChecksumDLLFullPath
        {
            get
            {
                object value;
                bool hr = platform.GetDevicePropertyValue("ASAP1aExternalDll", out value);
                platform.EvalBool(hr);
                // Cast to string; a null device value is returned as null.
                return (string)value;
            }
            set
            {
                platform.CheckDeviceStateDisconnected();

                // try to verify the value
                object val = value;
                object correctedValue = null;
                // Same verify-then-write sequence as MaximumBlockSize, with a different
                // verification identifier and the ASAP1aExternalDll device property.
                bool validated = true;
                try
                {
                    ((ICcpPlatformBase)platform.Device).VerifyPropertyValue(16777227, val, ref correctedValue);
                }
                catch (Exception ex)
                {
                    if (platform.IsAutomated)
                    {
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    }

                    validated = false;
                }

                if (validated)
                {
                    if (correctedValue != null)
                    {
                        if (platform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        else
                        {
                            // An interactive path edit stores the device's corrected path rather
                            // than the one entered.
                            val = correctedValue;
                        }
                    }

                    bool hr = platform.SetDevicePropertyValue("ASAP1aExternalDll", val);
                    platform.EvalBool(hr);
                }

                // As with the block size, the event fires whether or not the path was written.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ChecksumDLLFullPath"));
                }
            }
        }
        #endregion

        #endregion
    }
}
