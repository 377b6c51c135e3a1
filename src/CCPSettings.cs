/*
 * Exposes the settings of a CCP device platform both to a property grid and to COM automation
 * clients. Each explicit IPmCCPSettings member first checks the STAInvoker and, if needed,
 * re-enters itself on the STA thread; it then runs inside an AutomationFlag scope and forwards to
 * the matching public property. Public properties read and write device properties through the
 * shared CCPPlatform, and their setters ask the platform to check for a disconnected device before
 * changing anything. The constructor builds the child setting objects on the same platform and
 * relays identifier changes as grid notifications, which Dispose detaches again. QuickStart and
 * PrepareQuickStart exclude each other: enabling one writes the other as false.
 */
using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.XCP;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// COM clients see IPmCCPSettings as the default interface, so they reach the explicit members
    /// below, while the property grid uses the public properties with their display attributes.
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmCCPSettings))]
    [Guid("8E7666C0-1526-43B7-A94A-FDEC40F40A83")]
    public class CCPSettings : IPmCCPSettings, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Shared with every child settings object and used for every device property read and
        /// write in this class.
        /// </summary>
        private CCPPlatform platform;
        private CCPSettingsAdvanced advanced;
        private CCPChecksumCalculation ccpChecksumCalc;
        private CCPSeedAndKeySettings seedKey;
        private CCPMasterCANIdentifier masterCANID;
        private CCPSlaveCANIdentifier slaveCANID;
        private CCPCanAckSettings canAck;
        /// <summary>
        /// Each instance has its own invoker, and its InvokeRequired check decides whether an
        /// automation call is marshalled or run directly.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        IPmCCPSettingsAdvanced IPmCCPSettings.Advanced
        {
            get
            {
                // When marshalling is required, the same explicit getter is wrapped and called
                // again through the invoker, so the second pass takes the else branch on the
                // invoker's thread.
                if (m_STAInvoker.InvokeRequired)
                {
                    var cmd = new STAInvoker.STACallWrapper<IPmCCPSettingsAdvanced>(() => ((IPmCCPSettings)this).Advanced);
                    return m_STAInvoker.Call(cmd);
                }
                else
                {
                    // The using block disposes the flag when the forwarded getter returns or
                    // throws, so its scope covers only the forwarded call.
                    using (new AutomationFlag(true))
                    {
                        return this.Advanced;
                    }
                }
            }
        }

        IPmXCPCanAckSettings IPmCCPSettings.CANAcknowledge
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var cmd = new STAInvoker.STACallWrapper<IPmXCPCanAckSettings>(() => ((IPmCCPSettings)this).CANAcknowledge);
                    return m_STAInvoker.Call(cmd);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.CANAcknowledge;
                    }
                }
            }
        }

        string IPmCCPSettings.CCPVersion
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var cmd = new STAInvoker.STACallWrapper<string>(() => ((IPmCCPSettings)this).CCPVersion);
                    return m_STAInvoker.Call(cmd);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.CCPVersion;
                    }
                }
            }
        }

        IPmCCPChecksumCalculation IPmCCPSettings.ChecksumCalculation
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var cmd = new STAInvoker.STACallWrapper<IPmCCPChecksumCalculation>(() => ((IPmCCPSettings)this).ChecksumCalculation);
                    return m_STAInvoker.Call(cmd);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.ChecksumCalculation;
                    }
                }
            }
        }

        IPmCANIdentifier IPmCCPSettings.MasterIdentifier
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var cmd = new STAInvoker.STACallWrapper<IPmCANIdentifier>(() => ((IPmCCPSettings)this).MasterIdentifier);
                    return m_STAInvoker.Call(cmd);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.MasterIdentifier;
                    }
                }
            }
        }

        bool IPmCCPSettings.QuickStart
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var cmd = new STAInvoker.STACallWrapper<bool>(() => ((IPmCCPSettings)this).QuickStart);
                    return m_STAInvoker.Call(cmd);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.QuickStart;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The setter wrapper takes the new value as a parameter, and the invoker's
                    // Call passes value to it instead of the lambda capturing it.
                    var cmd = new STAInvoker.STACallWrapperVoid<bool>(newValue => ((IPmCCPSettings)this).QuickStart = newValue);
                    m_STAInvoker.Call(cmd, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        // The AppDomain slot is read as an object array of exactly two items, a
                        // bool and a message. The write is refused only when the bool is false and
                        // the message is a string: {false, "busy"} throws
                        // InvalidOperationException("busy"). A null slot, another length, a true
                        // flag or a null message all let the write go ahead.
                        object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (configurationAllowed != null && configurationAllowed.Length == 2 && configurationAllowed[0] is bool && !(bool)configurationAllowed[0])
                        {
                            string message = configurationAllowed[1] as string;
                            if (message != null)
                            {
                                throw new InvalidOperationException(message);
                            }
                        }
                        // Forwards to the public setter, which also clears PrepareQuickStart when
                        // value is true.
                        this.QuickStart = value;
                    }
                }
            }
        }

        IPmCCPSeedAndKeySettings IPmCCPSettings.SeedAndKeySettings
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var cmd = new STAInvoker.STACallWrapper<IPmCCPSeedAndKeySettings>(() => ((IPmCCPSettings)this).SeedAndKeySettings);
                    return m_STAInvoker.Call(cmd);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.SeedAndKeySettings;
                    }
                }
            }
        }

        IPmCANIdentifier IPmCCPSettings.SlaveIdentifier
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var cmd = new STAInvoker.STACallWrapper<IPmCANIdentifier>(() => ((IPmCCPSettings)this).SlaveIdentifier);
                    return m_STAInvoker.Call(cmd);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.SlaveIdentifier;
                    }
                }
            }
        }

        int IPmCCPSettings.StationAddress
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var cmd = new STAInvoker.STACallWrapper<int>(() => ((IPmCCPSettings)this).StationAddress);
                    return m_STAInvoker.Call(cmd);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.StationAddress;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    var cmd = new STAInvoker.STACallWrapperVoid<int>(newValue => ((IPmCCPSettings)this).StationAddress = newValue);
                    m_STAInvoker.Call(cmd, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        // Same ConfigurationAllowed check as the QuickStart setter: refuses only
                        // for a two-item array holding false and a non-null message.
                        object[] configurationAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if (configurationAllowed != null && configurationAllowed.Length == 2 && configurationAllowed[0] is bool && !(bool)configurationAllowed[0])
                        {
                            string message = configurationAllowed[1] as string;
                            if (message != null)
                            {
                                throw new InvalidOperationException(message);
                            }
                        }
                        // The public setter runs the device verification and may write an adjusted
                        // value or throw in automation mode.
                        this.StationAddress = value;
                    }
                }
            }
        }

        /// <summary>
        /// All child objects receive the same platform. The two identifier subscriptions made here
        /// stay attached until Dispose removes them.
        /// </summary>
        public CCPSettings(CCPPlatform platform)
        {
            this.platform = platform;
            advanced = new CCPSettingsAdvanced(platform);
            ccpChecksumCalc = new CCPChecksumCalculation(platform);
            seedKey = new CCPSeedAndKeySettings(platform);
            masterCANID = new CCPMasterCANIdentifier(platform);
            slaveCANID = new CCPSlaveCANIdentifier(platform);
            masterCANID.PropertyChanged += MasterCANID_PropertyChanged;
            slaveCANID.PropertyChanged += SlaveCANID_PropertyChanged;
            canAck = new CCPCanAckSettings(platform);
        }

        /// <summary>
        /// Maps a device property name onto the grid property that displays it. Only
        /// "StoreDAQEnabled" is mapped, to "PrepareQuickStart"; any other name does nothing. It
        /// always returns 0. When a handler is subscribed, propertyName must not be null, because
        /// Equals is called on it.
        /// </summary>
        internal int UpdateProperty(string propertyName)
        {
            if(this.PropertyChanged != null)
            {
                if(propertyName.Equals("StoreDAQEnabled"))
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PrepareQuickStart"));
                }
            }
            

            return 0;
        }

        /// <summary>
        /// Any change on the master identifier, whatever property it names, is published again as
        /// MasterIdentifierForGrid, so the grid cell showing that object is redrawn.
        /// </summary>
        private void MasterCANID_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("MasterIdentifierForGrid"));
            }
        }

        /// <summary>
        /// Same relay for the slave identifier, published as SlaveIdentifierForGrid.
        /// </summary>
        private void SlaveCANID_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("SlaveIdentifierForGrid"));
            }
        }

        /// <summary>
        /// Detaches only the two handlers added in the constructor; it does nothing else.
        /// </summary>
        public void Dispose()
        {
            masterCANID.PropertyChanged -= MasterCANID_PropertyChanged;
            slaveCANID.PropertyChanged -= SlaveCANID_PropertyChanged;
        }

        /// <summary>
        /// Hidden from the grid, but the DependencyInvokeBinding attributes on other properties
        /// refer to it by the name "ConnectionState".
        /// </summary>
        [Browsable(false)]
        public torneTec.PlatformManagement.Automation.ConnectionState ConnectionState
        {
            get
            {
                torneTec.PlatformManagement.Automation.ConnectionState result = torneTec.PlatformManagement.Automation.ConnectionState.Disconnected;
                // Any exception from the platform is swallowed, so the property then reports
                // Disconnected instead of failing.
                try
                {
                    result = platform.ConnectionState;
                }
                catch (Exception)
                {
                }
                return result;
            }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [LocalizableDisplayName("IDS_CATEGORY_ADVANCED", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("IDS_DESCRIPTION_ADVANCED", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [HelpID(50360379)]
        [SortOrder(50)]
        public CCPSettingsAdvanced Advanced
        {
            get
            {
                return advanced;
            }
        }

        [SortOrder(1000)]
        [LocalizableDisplayName("CCPVersion_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("CCPVersion_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [HelpID(50360347)]
        [DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.Disconnected)]
        public string CCPVersion
        {
            get
            {
                // The service call reports success separately from the value, and that result goes
                // to platform.EvalBool before obj is used. The cast expects a string, or null.
                object obj;
                bool serviceResult = platform.GetDevicePropertyValue("CCPVersion", out obj);
                platform.EvalBool(serviceResult);
                return (string)obj;
            }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [SortOrder(150)]
        [LocalizableDisplayName("IDS_CATEGORY_CHECKSUM", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("IDS_DESCRIPTION_CHECKSUM", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [HelpID(50360362)]
        public CCPChecksumCalculation ChecksumCalculation
        {
            get
            {
                return ccpChecksumCalc;
            }
        }

        [SortOrder(210)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_PREPARE_QUICKSTART", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_PREPARE_QUICKSTART", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.Disconnected)]
        [HelpID(50360363)]
        public bool PrepareQuickStart
        {
            get
            {
                // Reads through a different platform method than QuickStart does. The stored value
                // is unboxed as int, and any nonzero value means true.
                return (int)platform.GetPropertyValueFromDeviceProperty("StoreDAQEnabled") != 0;
            }
            set
            {
                // The device state check comes first, before QuickStart is touched or
                // StoreDAQEnabled is written.
                platform.CheckDeviceStateDisconnected();
                object objValue = (value) ? 1 : 0;
                // Enabling clears QuickStart first. Example: with QuickStart on, setting true
                // calls the QuickStart setter with false, which writes 0 and raises "QuickStart",
                // then writes StoreDAQEnabled=1 and raises "PrepareQuickStart". The QuickStart
                // setter only calls back here for true, so there is no recursion. Setting false
                // leaves QuickStart unchanged.
                if (value)
                {
                    QuickStart = false;
                }
                // This write has no EvalBool step, unlike the QuickStart and StationAddress
                // writes.
                platform.SetPropertyValueToDeviceProperties("StoreDAQEnabled", objValue);

                if (this.PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PrepareQuickStart"));
                }
            }
        }

        [SortOrder(200)]
        [LocalizableDisplayName("XCP_PLATFORM_QUICKSTART_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_QUICKSTART_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [HelpID(50360349)]
        [DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.Disconnected)]
        public bool QuickStart
        {
            get
            {
                object obj;
                // The device returns an int flag, and any nonzero value reads as true.
                bool serviceResult = platform.GetDevicePropertyValue("QuickStartEnabled", out obj);
                platform.EvalBool(serviceResult);
                return (int)obj != 0;
            }
            set
            {
                platform.CheckDeviceStateDisconnected();
                object objValue = (value) ? 1 : 0;
                // Mirror of PrepareQuickStart: enabling QuickStart first writes PrepareQuickStart
                // as false, which does not call back here because only true triggers the
                // cross-reset.
                if (value)
                {
                    PrepareQuickStart = false;
                }
                // The boolean is sent to the device as 1 or 0, and the service result is checked
                // by EvalBool before the change is announced.
                bool serviceResult = platform.SetDevicePropertyValue("QuickStartEnabled", objValue);
                platform.EvalBool(serviceResult);

                if (this.PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("QuickStart"));
                }
            }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [LocalizableDisplayName("IDS_CATEGORY_SEEDKEY", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("IDS_DESCRIPTION_SEEDKEY", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [HelpID(50360364)]
        [SortOrder(100)]
        public CCPSeedAndKeySettings SeedAndKeySettings
        {
            get
            {
                return seedKey;
            }
        }

        [SortOrder(850)]
        [LocalizableDisplayName("STATION_ADDR_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("STATION_ADDR_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [HelpID(50360351)]
        [DisplayFormat(DisplayFormat.Decimal)]
        [DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.Disconnected)]
        public int StationAddress
        {
            get
            {
                object obj;
                bool serviceResult = platform.GetDevicePropertyValue("StationAddress", out obj);
                platform.EvalBool(serviceResult);
                return (int)obj;
            }
            set
            {
                // The device state is checked before verification, so no verification or write
                // happens when the check fails.
                platform.CheckDeviceStateDisconnected();
                object objValue = value;
                // Stays null unless the device's verification supplies a replacement, so a
                // non-null value after the call means the requested address was adjusted.
                object objAdjustedValue = null;
                bool serviceResult = true;
                // Verify the new property value:
                try
                {
                    ICcpPlatformBase ccpDevice = (ICcpPlatformBase)platform.Device;
                    int propertyId = 536969915;
                    // The device validates the requested value and may fill objAdjustedValue with
                    // the value it would accept instead.
                    ccpDevice.VerifyPropertyValue(propertyId, objValue, ref objAdjustedValue);
                }
                catch (Exception e)
                {
                    // Automation callers get the device's original exception with its stack trace
                    // preserved, while interactive callers only get the write skipped.
                    if (platform.IsAutomated)
                    {
                        //if we are in automation use original exception with stacktrace!!
                        ExceptionDispatchInfo.Capture(e).Throw();
                    }
                    else
                    {
                        serviceResult = false;
                    }
                }
                // A failed interactive verification skips the write but still falls through to the
                // notification below, so the grid reads the current device value again.
                if (serviceResult)
                {
                    if (objAdjustedValue != null)
                    {
                        // Automation callers cannot have a value silently replaced: an adjusted
                        // value throws ArgumentException before anything is written. Interactive
                        // callers get the adjusted value written instead of the one they entered.
                        if (platform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        objValue = objAdjustedValue;
                    }
                    serviceResult = platform.SetDevicePropertyValue("StationAddress", objValue);
                    platform.EvalBool(serviceResult);
                }

                // Raised in every path that reaches this point, including a skipped write, so
                // bound views refresh from the device.
                if (this.PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("StationAddress"));
                }
            }
        }

        /// <summary>
        /// Hidden from the grid; the automation interface returns this object, and the grid shows
        /// the same instance through MasterIdentifierForGrid.
        /// </summary>
        [Browsable(false)]
        public CCPMasterCANIdentifier MasterIdentifier
        {
            get
            {
                return masterCANID;
            }
        }

        /// <summary>
        /// Sort order 901 places the master identifier just after the slave identifier at 900. The
        /// edit control and owner-drawn cell handle the identifier display.
        /// </summary>
        [SortOrder(901)]
        [LocalizableDisplayName("CAN_Master_ID_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("CAN_Master_ID_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [HelpID(50360365)]
        [EditControlCell(typeof(CANIdentifierEditControl))]
        [OwnerDrawCell(typeof(OwnerDrawCANIdentifierCell))]
        [DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.Disconnected)]
        public CCPMasterCANIdentifier MasterIdentifierForGrid
        {
            get
            {
                return masterCANID;
            }
            // The assigned value is discarded, and the getter keeps returning the same masterCANID
            // instance. Assigning only raises the change notification, so any edit has to happen
            // on that object itself.
            set
            {
                if (this.PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("MasterIdentifierForGrid"));
                }
            }
        }

        /// <summary>
        /// Hidden from the grid, and backs the automation SlaveIdentifier; SlaveIdentifierForGrid
        /// returns the same instance.
        /// </summary>
        [Browsable(false)]
        public CCPSlaveCANIdentifier SlaveIdentifier
        {
            get
            {
                return slaveCANID;
            }
        }

        [SortOrder(900)]
        [LocalizableDisplayName("CAN_Slave_ID_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("CAN_Slave_ID_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [HelpID(50360366)]
        [EditControlCell(typeof(CANIdentifierEditControl))]
        [OwnerDrawCell(typeof(OwnerDrawCANIdentifierCell))]
        [DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.Disconnected)]
        public CCPSlaveCANIdentifier SlaveIdentifierForGrid
        {
            get
            {
                return slaveCANID;
            }
            // Like the master setter, the value is ignored and only a notification for the grid
            // property is raised.
            set
            {
                if (this.PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SlaveIdentifierForGrid"));
                }
            }
        }

        /// <summary>
        /// Expanded in the grid through ExpandableObjectConverter. The same object is returned to
        /// automation through the CANAcknowledge interface member.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [SortOrder(60)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_CAN_ACK_SETTINGS", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_CAN_ACK_SETTINGS", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [HelpID(50360383)]
        public CCPCanAckSettings CANAcknowledge
        {
            get
            {
                return canAck;
            }
        }
        /// <summary>
        /// Raised directly by the setters and by UpdateProperty, and for identifier changes relayed
        /// from the child objects; each raise checks for subscribers first.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
