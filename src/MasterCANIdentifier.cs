/*
 * Exposes the master CAN identifier and its 11/29-bit switch as two properties that read and write
 * the device properties "MasterIdentifier" and "ExtMasterID" through the owning CCPPlatform. COM
 * callers enter through the explicit IPmCANIdentifier members, which marshal to the STAInvoker's
 * thread when needed and then call the public properties inside an AutomationFlag scope. A new
 * identifier is first passed to the driver's VerifyPropertyValue and may be replaced by the value
 * the driver reports back. Any identifier needing more than 11 bits turns the extended flag on.
 * Both setters call CheckDeviceStateDisconnected first and raise PropertyChanged at the end.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Resources;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;


namespace torneTec.PlatformObjects
{
    /// <summary>
    /// Represents the master CAN identifier that is used with Data Access.
    /// </summary>
    /// <seealso cref="CCPPlatform.MasterCANIdentifier"/>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmCANIdentifier))]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class MasterCANIdentifier : IPmCANIdentifier, INotifyPropertyChanged
    {
        #region IPmCANIdentifier Members

        /// <summary>
        /// COM entry point for the identifier. Both accessors forward to the public Value property,
        /// so verification, extended-flag handling and change notification live in one place.
        /// </summary>
        int IPmCANIdentifier.Value
        {
            get
            {
                // When the caller is not on the thread the STAInvoker serves, the same interface
                // member is re-invoked through it, and on that thread the else branch runs.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> getter = () => ((IPmCANIdentifier)this).Value;
                    return m_STAInvoker.Call(getter);
                }
                else
                {
                    // The using block disposes the AutomationFlag even if the public getter
                    // throws.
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
        /// Same marshalling pattern as Value, forwarding to the public Extended property.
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
        /// Treats an identifier as 29-bit when the driver's bit 31 marker is set or when it does
        /// not fit in 11 bits; for example 0x7FF gives false, while 0x800 and 0x80000123 give true.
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
        /// Created with the object; both explicit interface members ask it whether a call must be
        /// marshalled.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        #region constructors

        /// <summary>
        /// The platform is stored as given, and every public property accessor dereferences it.
        /// </summary>
        public MasterCANIdentifier(CCPPlatform platform)
        {
            m_platform = platform;
        }
        #endregion  // constructors

        private CCPPlatform m_platform;

        #region Extended
        /// <summary>
        /// Switches between 11 bit and 29 bit CAN identifiers
        /// </summary>
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayName("CAN_ID_EXT_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescription("CAN_ID_EXT_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]

        [torneTec.Visualization.PropertyGrid.SortOrder(50)]
        [torneTec.Visualization.HelpID(50389000)]
        public bool Extended
        {
            // EvalBool handles the read result before the boxed value is unboxed as Int32, and any
            // nonzero value counts as extended.
            get
            {
                object buffer;
                bool result = m_platform.GetDevicePropertyValue("ExtMasterID", out buffer);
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
                // Value's setter also calls this setter for 29-bit identifiers, so in that case
                // the disconnected check runs a second time there.
                m_platform.CheckDeviceStateDisconnected();
                object newValue;
                // Stored as 1 or 0, which the getter maps back through its nonzero test.
                newValue = value ? 1 : 0;
                bool result = m_platform.SetDevicePropertyValue("ExtMasterID", newValue);
                m_platform.EvalBool(result);
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Extended"));
            }
        }
        #endregion

        #region Value
        /// <summary>
        /// Returns and sets the master CAN identifier that is used with Data Access
        /// </summary>
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayName("CAN_Master_ID_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescription("CAN_Master_ID_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.SortOrder(901)]
        [torneTec.Visualization.HelpID(50389001)]
        [torneTec.Visualization.PropertyGrid.DisplayFormat(torneTec.Visualization.PropertyGrid.DisplayFormat.Hex)]

        public Int32 Value
        {
            // Values written by this class's setter never carry bit 31; the extended state is read
            // separately through Extended.
            get
            {
                object buffer;
                bool result = m_platform.GetDevicePropertyValue("MasterIdentifier", out buffer);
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
                // The int is reinterpreted bit for bit as uint, so an input of
                // unchecked((int)0x80000123) becomes 0x80000123 and bit 31 can be tested.
                buffer = (uint)(int)newValue;
                // Only the identifier bits go to verification: 0x80000123 is checked as 0x123.
                buffer = ~bit31 & buffer;
                try
                {
                    // The cast sits inside the try, so a device that is not an ICcpPlatformBase is
                    // handled like a rejected value.
                    ccpPlatform = (ICcpPlatformBase)m_platform.Device;
                    // The driver may fill lastValidValue; a non-null result is treated below as a
                    // refusal of the requested value.
                    ccpPlatform.VerifyPropertyValue(canIdentifierPropertyId, (Int32)buffer, ref lastValidValue);
                }
                catch (Exception e)
                {
                    // Automated callers get the exception, while interactive callers get no write,
                    // though PropertyChanged is still raised at the end.
                    if (m_platform.IsAutomated)
                        throw e;
                    else
                        success = false;
                }

                if (success)
                {

                    // A value reported back by the driver means the request was not accepted as
                    // is. Automation then gets an ArgumentException; otherwise the reported value
                    // replaces the request.
                    if (lastValidValue != null)
                    {
                        if (m_platform.IsAutomated)
                            throw new System.ArgumentException();
                        else
                            newValue = lastValidValue;
                    }

                    // Derived again from newValue rather than the masked buffer, so a requested
                    // bit 31 still reaches the extended check.
                    buffer = (uint)(int)newValue;
                    // An identifier that needs 29 bits switches Extended on, which writes
                    // "ExtMasterID" and raises its own PropertyChanged; an 11-bit value leaves
                    // Extended as it was. For example 0x1234 sets the flag, 0x123 does not.
                    if (IsExtendedID(buffer))
                    {
                        this.Extended = true;
                        buffer = ~bit31 & buffer;
                    }


                    // The stored value always has bit 31 cleared, since the extended state is kept
                    // in its own device property.
                    bool result = m_platform.SetDevicePropertyValue("MasterIdentifier", buffer);
                    m_platform.EvalBool(result);

                }

                // Raised on every path that reaches here, including interactive calls whose
                // verification failed and wrote nothing.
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
