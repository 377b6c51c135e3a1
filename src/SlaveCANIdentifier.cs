/*
 * Wraps the slave CAN identifier of a CCPPlatform device: Value maps to the device property
 * "SlaveIdentifier" and Extended to "ExtSlaveID". The explicit IPmCANIdentifier members used by
 * COM hand calls to the STAInvoker's thread when required and otherwise run the public properties
 * inside an AutomationFlag scope. Setting Value first checks the device state, then asks the
 * driver to verify the identifier with bit 31 stripped. It then writes either the request or the
 * driver's suggested value, turning Extended on for identifiers wider than 11 bits. Both setters
 * finish by raising PropertyChanged.
 */
using System;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;
using System.ComponentModel;
using System.Runtime.InteropServices;


using torneTec.Common.Automation;



using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// Represents a slave CAN identifier that is used with Data Access.
    /// </summary>
    /// <seealso cref="CCPPlatform.SlaveCANIdentifier"/>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmCANIdentifier))]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class SlaveCANIdentifier : IPmCANIdentifier, INotifyPropertyChanged
    {
        #region IPmCANIdentifier Members

        /// <summary>
        /// Interface view of the slave identifier; getter and setter both end in the public Value
        /// property, which holds the verification logic.
        /// </summary>
        int IPmCANIdentifier.Value
        {
            get
            {
                // If marshalling is needed, the call re-enters this same member on the
                // STAInvoker's thread, where InvokeRequired is false and the direct branch runs.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> getter = () => ((IPmCANIdentifier)this).Value;
                    return m_STAInvoker.Call(getter);
                }
                else
                {
                    // The AutomationFlag lives only for the duration of the public getter and is
                    // disposed even on an exception.
                    using (new AutomationFlag(true))
                    {
                        return this.Value;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<int> setter = newValue => ((IPmCANIdentifier)this).Value = newValue;
                    m_STAInvoker.Call(setter, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        this.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Interface view of the extended flag, marshalled the same way as Value.
        /// </summary>
        bool IPmCANIdentifier.Extended
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> getter = () => ((IPmCANIdentifier)this).Extended;
                    return m_STAInvoker.Call(getter);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        return this.Extended;
                    }
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<bool> setter = newValue => ((IPmCANIdentifier)this).Extended = newValue;
                    m_STAInvoker.Call(setter, value);
                }
                else
                {
                    using (new AutomationFlag(true))
                    {
                        this.Extended = value;
                    }
                }
            }
        }
        #endregion

        // CCP driver definition
        // bit 31 set: CAN ID extended, that means the identifier has 29 bits
        private const uint bit31 = 0x80000000;

        // highest 11 bit CAN identifier
        private const uint maxStandardID = 0x7FF;

        // property id passed to the driver's value verification
        private const int canIdentifierPropertyId = 0x10000001;

        /// <summary>
        /// Returns true when bit 31 is set or the value exceeds 0x7FF; 0x100 is standard,
        /// 0x1FFFFFFF and 0x80000005 are extended.
        /// </summary>
        private bool IsExtendedID(uint canID)
        {
            bool canIsExtended = false;

            if (((bit31 & canID) != 0) || (canID > maxStandardID))
            {
                canIsExtended = true;
            }

            return canIsExtended;
        }

        /// <summary>
        /// Decides for the explicit interface members whether a call has to be marshalled.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        #region constructors

        /// <summary>
        /// Keeps the platform reference; each public accessor reads and writes the device through
        /// it.
        /// </summary>
        public SlaveCANIdentifier(CCPPlatform platform)
        {
            m_platform = platform;
        }
        #endregion  // constructors

        private CCPPlatform m_platform;



        #region Extended
        /// <summary>
        /// Switches between 11 bit and 29 bit CAN identifiers.
        /// </summary>
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayName("CAN_ID_EXT_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescription("CAN_ID_EXT_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.SortOrder(50)]
        [torneTec.Visualization.HelpID(50389003)]
        public bool Extended
        {
            get
            {
                object buffer;
                // The read outcome goes through EvalBool before the buffer is unboxed as Int32;
                // nonzero means extended.
                bool result = m_platform.GetDevicePropertyValue("ExtSlaveID", out buffer);
                m_platform.EvalBool(result);
                if ((Int32)buffer != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // This setter is also called from Value's setter when an identifier needs 29 bits,
                // so the state check then runs twice.
                m_platform.CheckDeviceStateDisconnected();
                object newValue;
                // Written as 1 or 0 so the getter's nonzero test reads it back correctly.
                newValue = value ? 1 : 0;
                bool result = m_platform.SetDevicePropertyValue("ExtSlaveID", newValue);
                m_platform.EvalBool(result);

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Extended"));
            }
        }
        #endregion

        #region Value
        /// <summary>
        /// Returns and sets the slave CAN identifier that is used with Data Access. 
        /// </summary>
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayName("CAN_Slave_ID_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescription("CAN_Slave_ID_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.SortOrder(900)]
        [torneTec.Visualization.HelpID(50389004)]
        [torneTec.Visualization.PropertyGrid.DisplayFormat(torneTec.Visualization.PropertyGrid.DisplayFormat.Hex)]
        public Int32 Value
        {
            // Returns whatever "SlaveIdentifier" holds; this setter only ever stores it with bit
            // 31 cleared.
            get
            {
                object buffer;
                bool result = m_platform.GetDevicePropertyValue("SlaveIdentifier", out buffer);
                m_platform.EvalBool(result);
                return (Int32)buffer;
            }
            set
            {
                m_platform.CheckDeviceStateDisconnected();

                ICcpPlatformBase ccpPlatform;
                object newValue = value;
                object lastValidValue = null;
                bool success = true;
                uint buffer;
                // The unchecked conversion keeps the bit pattern, so a negative int keeps bit 31
                // set, e.g. unchecked((int)0x80000005) becomes 0x80000005.
                buffer = (uint)(int)newValue;
                // Verification sees the identifier without the extended marker, e.g. 0x80000005 is
                // checked as 0x5.
                buffer = ~bit31 & buffer;
                try
                {
                    // A failing cast throws inside the try and is treated like a rejection by the
                    // driver.
                    ccpPlatform = (ICcpPlatformBase)m_platform.Device;
                    // A non-null lastValidValue after this call is read below as the driver's
                    // replacement for the requested value.
                    ccpPlatform.VerifyPropertyValue(canIdentifierPropertyId, (Int32)buffer, ref lastValidValue);
                }
                catch(Exception e) 
                {
                    // With automation the exception propagates; interactively the write is skipped
                    // but the change event below still fires.
                    if (m_platform.IsAutomated)
                        throw e;
                    else
                        success = false;
                }

                if (success)
                {
                    // Automation turns a driver replacement into an ArgumentException, while
                    // interactive use silently adopts the replacement.
                    if (lastValidValue != null)
                    {
                        if (m_platform.IsAutomated)
                            throw new System.ArgumentException();
                        else
                            newValue = lastValidValue;
                    }

                    // Taken from newValue, not the masked buffer, so bit 31 of the request still
                    // marks the identifier as extended.
                    buffer = (uint)(int)newValue;
                    // A 29-bit identifier sets Extended to true via its setter, writing
                    // "ExtSlaveID" and raising "Extended"; an 11-bit one never resets it. For
                    // example 0x800 sets it, 0x7FF does not.
                    if (IsExtendedID(buffer))
                    {
                        this.Extended = true;
                        buffer = ~bit31 & buffer;
                    }

                    // Written without bit 31, since extension is recorded in "ExtSlaveID".
                    bool result = m_platform.SetDevicePropertyValue("SlaveIdentifier", buffer);
                    m_platform.EvalBool(result);
                }

                // Fires on every path that gets this far, even when nothing was written.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Value"));

            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

    }
}
