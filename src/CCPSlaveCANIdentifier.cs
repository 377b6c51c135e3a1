/*
 * Exposes a CCP slave's CAN identifier, as a numeric value and an extended flag, by reading and
 * writing device properties through the owning CCPPlatform. Callers reach the explicit
 * IPmCANIdentifier members first. These hop to the STA thread when needed, refuse writes when the
 * AppDomain's configuration-allowed slot says so, and then forward to the public properties. The
 * public setters require a disconnected device, validate through the device's ICcpPlatformBase,
 * store via SetDevicePropertyValue and raise PropertyChanged. A single Value write can also switch
 * Extended on, so it may raise two change notifications.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.Common.Automation;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.InterfaceDefinitions.ErrorManagement.ErrorCodes;
using CDNGPlatformManagementInterfaces;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP.Enums;
using torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib;
using torneTec.PlatformManagement.Automation.Internal;

namespace torneTec.PlatformObjects
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(global::torneTec.PlatformManagement.Automation.IPmCANIdentifier))]
    [Guid("4629EC60-39D6-4A1D-AED8-3AE675112462")]
    public class CCPSlaveCANIdentifier : global::torneTec.PlatformManagement.Automation.IPmCANIdentifier, global::torneTec.PlatformManagement.Automation.Internal.IPmCANIdentifierInternal, System.ComponentModel.INotifyPropertyChanged
    {
        bool global::torneTec.PlatformManagement.Automation.IPmCANIdentifier.Extended
        {
            get
            {
                // When the caller is on a thread that needs marshalling, the same interface getter
                // is wrapped and re-entered through m_STAInvoker instead of touching the device
                // directly.
                if(m_STAInvoker.InvokeRequired)
                {
                    global::torneTec.Common.Automation.STAInvoker.STACallWrapper<bool> callFuncWrapper =  delegate()
                    {
                        return ((global::torneTec.PlatformManagement.Automation.IPmCANIdentifier)this).Extended;
                    };
                    return m_STAInvoker.Call<bool>(callFuncWrapper);
                }
                else
                {
                    // The flag object is disposed when the using block exits, even if the
                    // forwarded getter throws.
                    using(new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        return Extended;
                    }
                }
            }
            set
            {
                if(m_STAInvoker.InvokeRequired)
                {
                    global::torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool> callWrapper =  delegate(bool val)
                    {
                        ((global::torneTec.PlatformManagement.Automation.IPmCANIdentifier)this).Extended = val;
                    };
                    m_STAInvoker.Call<bool>(callWrapper, value);
                }
                else
                {
                    using(new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        // Pass if we aren't blocked and not connected, otherwise throw an exception.
                        object[] allowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        // A write is refused only when the slot holds exactly two elements, the
                        // first a boolean false and the second a non-null string used as the
                        // message. A missing slot, another shape, a true flag or a non-string
                        // message all let the write through.
                        if(null != allowed && 2 == allowed.Length && allowed[0] is bool && false == (bool)allowed[0])
                        {
                            string message = allowed[1] as string;
                            if(null != message)
                            {
                                throw new InvalidOperationException(message);
                            }
                        }
    
                        // Forwards to the public Extended setter, which still applies its own
                        // disconnected-state check.
                        Extended = value;
                    }
                }
            }
        }

        int global::torneTec.PlatformManagement.Automation.IPmCANIdentifier.Value
        {
            get
            {
                if(m_STAInvoker.InvokeRequired)
                {
                    global::torneTec.Common.Automation.STAInvoker.STACallWrapper<int> callFuncWrapper =  delegate()
                    {
                        return ((global::torneTec.PlatformManagement.Automation.IPmCANIdentifier)this).Value;
                    };
                    return m_STAInvoker.Call<int>(callFuncWrapper);
                }
                else
                {
                    using(new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        return Value;
                    }
                }
            }
            set
            {
                if(m_STAInvoker.InvokeRequired)
                {
                    global::torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int> callWrapper =  delegate(int val)
                    {
                        ((global::torneTec.PlatformManagement.Automation.IPmCANIdentifier)this).Value = val;
                    };
                    m_STAInvoker.Call<int>(callWrapper, value);
                }
                else
                {
                    using(new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        // Pass if we aren't blocked and not connected, otherwise throw an exception.
                        object[] allowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                        if(null != allowed && 2 == allowed.Length && allowed[0] is bool && false == (bool)allowed[0])
                        {
                            string message = allowed[1] as string;
                            if(null != message)
                            {
                                throw new InvalidOperationException(message);
                            }
                        }
    
                        Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Value's setter and IsExtendedID treat bit 31 as the extended marker, and it is stripped
        /// before the identifier is stored.
        /// </summary>
        const uint bit31 = 0x80000000;

        /// <summary>
        /// Every explicit interface member consults this invoker to decide whether the call must be
        /// marshalled.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();
        public CCPSlaveCANIdentifier(CCPPlatform platform)
        {
            this.platform = platform;
        }

        /// <summary>
        /// All reads and writes go through this platform, so the constructor argument must be
        /// non-null before any property is used.
        /// </summary>
        private CCPPlatform platform = null;

        /// <summary>
        /// Indicates whether the CAN ID is an extended or normal identifier.
        /// </summary>

        [torneTec.Visualization.PropertyGrid.SortOrder(50)]
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayName("CAN_ID_EXT_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescription("CAN_ID_EXT_slave_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.HelpID(50389003)]
        public bool Extended
        {
            get
            {
                /* return variable value */
                object ret;
                // The getter unboxes ret with (int), so ExtSlaveID must hold a boxed int, and any
                // nonzero value counts as extended.
                bool result = platform.GetDevicePropertyValue("ExtSlaveID", out ret);
                platform.EvalBool(result);
                return (int)ret != 0;
            }
            set
            {
                /* check wether result is changeable now */
                platform.CheckDeviceStateDisconnected();

                /* set variable value */
                object val = value ? 1 : 0;
                bool result = platform.SetDevicePropertyValue("ExtSlaveID", val);
                platform.EvalBool(result);

                // Listeners are notified only after the device write and EvalBool have returned.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Extended"));
                }
            }
        }

        /// <summary>
        /// Bit combination of identifier.
        /// </summary>

        [torneTec.Visualization.PropertyGrid.SortOrder(900)]
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayName("CAN_Slave_ID_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescription("CAN_Slave_ID_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.DisplayFormat(torneTec.Visualization.PropertyGrid.DisplayFormat.Hexadecimal)]
        [torneTec.Visualization.HelpID(50389004)]
        public int Value
        {
            get
            {
                /* return variable value */
                object ret;
                bool result = platform.GetDevicePropertyValue("SlaveIdentifier", out ret);
                platform.EvalBool(result);
                return (int)ret;
            }
            set
            {
                /* check wether result is changeable now */
                platform.CheckDeviceStateDisconnected();

                /* clear HU */
                object val = value;
                object correctedVal = null;
                bool validationResult = true;
                // Verification sees the value with bit 31 cleared, so 0x80000123 is checked as
                // 0x123, because the marker bit is not part of the identifier.
                uint uValue = (uint)((int)val);
                uValue = ~bit31 & uValue;
                try
                {
                    ((ICcpPlatformBase)platform.Device).VerifyPropertyValue((int)ehIdentifierSlave.nidIdentifierSlave, (int)uValue, ref correctedVal);
                }
                catch (Exception)
                {
                    // When automated, a verification failure propagates to the caller.
                    // Interactively it is swallowed and the store is skipped, though
                    // PropertyChanged still fires below.
                    if (platform.IsAutomated)
                    {
                        throw;
                    }
                    else
                    {
                        validationResult = false;
                    }
                }

                if (validationResult)
                {
                    // A non-null correctedVal means verification proposed another value. Automated
                    // callers get an ArgumentException, while interactive callers have the
                    // correction stored instead.
                    if (correctedVal != null)
                    {
                        if (platform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        else
                        {
                            val = correctedVal;
                        }
                    }

                    /* set variable value */
                    uint canID = (uint)((int)val);

                    // For example, 0x80000123 has bit 31 set, so Extended becomes true and 0x123
                    // is stored. 0x800 exceeds 0x7FF, so Extended becomes true and 0x800 is stored
                    // unchanged. 0x7FF is standard and leaves Extended as it was, not reset to
                    // false.
                    if (IsExtendedID(canID))
                    {
                        // This goes through the public Extended setter, so it repeats the
                        // disconnected check, writes ExtSlaveID and raises its own PropertyChanged
                        // before SlaveIdentifier is written.
                        Extended = true;

                        canID = ~bit31 & canID;
                    }

                    validationResult = platform.SetDevicePropertyValue("SlaveIdentifier", canID);
                    platform.EvalBool(validationResult);
                }

                // This is raised even when interactive validation failed and nothing was stored,
                // so listeners hear about that case as well.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Value"));
                }
            }
        }

        /// <summary>
        /// Standard CAN identifiers fit in 11 bits, 0 to 0x7FF. Anything above that, or any value
        /// with bit 31 set, is classed as extended, and zero counts as standard.
        /// </summary>
        private bool IsExtendedID(uint canID)
        {
            /* check wether the CAN identifier is standard conform or extended */
            bool extended = false;
            if ((bit31 & canID) != 0 || 0x7FF < canID)
            {
                extended = true;
            }

            return extended;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
