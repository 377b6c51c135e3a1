/*
 * Exposes a CCP master CAN identifier, its value and its extended flag, to COM automation clients
 * and to a property grid, keeping both in the "MasterIdentifier" and "ExtMasterID" device
 * properties of the shared CCPPlatform. The explicit interface accessors re-enter themselves
 * through the STAInvoker when it reports InvokeRequired. Before a write they check an
 * AppDomain-wide configuration lock, then delegate to the public properties inside an
 * AutomationFlag scope. The public setters call CheckDeviceStateDisconnected, write through the
 * platform and raise PropertyChanged. Setting Value verifies the ID with the device, may take a
 * corrected ID, and sets Extended to true for IDs that do not fit in 11 bits.
 */
using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Automation.Internal;
using torneTec.Visualization.PropertyGrid;
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using PmAutomation = torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmCANIdentifier))]
    [Guid("E274FF63-829E-4422-B480-717D626B04F7")]
    public class CCPMasterCANIdentifier : IPmCANIdentifier, IPmCANIdentifierInternal, INotifyPropertyChanged
    {
        #region IPmCANIdentifier Members

        bool PmAutomation.IPmCANIdentifier.Extended
        {
            get
            {
                // When InvokeRequired is true, the getter builds a delegate to this same explicit
                // accessor by its interface-qualified name and returns what m_STAInvoker.Call
                // gives back. The name string must match exactly, or Delegate.CreateDelegate
                // throws at runtime.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> method = (STAInvoker.STACallWrapper<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<bool>), this, "torneTec.PlatformManagement.Automation.IPmCANIdentifier.get_Extended");
                    return m_STAInvoker.Call(method);
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return this.Extended;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<bool> method = (STAInvoker.STACallWrapperVoid<bool>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<bool>), this, "torneTec.PlatformManagement.Automation.IPmCANIdentifier.set_Extended");
                    m_STAInvoker.Call(method, value);
                    return;
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // The write is refused when the AppDomain slot holds a two-element array whose
                    // first element is false; the second element becomes the exception message. A
                    // missing slot, another shape, or a reason that is not a string lets the write
                    // through.
                    object[] configAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if ((configAllowed != null) && (configAllowed.Length == 2) && (configAllowed[0] is bool) && !((bool)configAllowed[0]))
                    {
                        string reason = configAllowed[1] as string;
                        if (reason != null)
                        {
                            throw new InvalidOperationException(reason);
                        }
                    }

                    this.Extended = value;
                }
            }
        }

        /// <summary>
        /// Same re-entry and configuration-lock pattern as Extended, applied to the identifier
        /// value.
        /// </summary>
        int PmAutomation.IPmCANIdentifier.Value
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<int> method = (STAInvoker.STACallWrapper<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmCANIdentifier.get_Value");
                    return m_STAInvoker.Call(method);
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return this.Value;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<int> method = (STAInvoker.STACallWrapperVoid<int>)Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmCANIdentifier.set_Value");
                    m_STAInvoker.Call(method, value);
                    return;
                }
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] configAllowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if ((configAllowed != null) && (configAllowed.Length == 2) && (configAllowed[0] is bool) && !((bool)configAllowed[0]))
                    {
                        string reason = configAllowed[1] as string;
                        if (reason != null)
                        {
                            throw new InvalidOperationException(reason);
                        }
                    }

                    this.Value = value;
                }
            }
        }

        #endregion

        #region Attributes

        private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();
        private CCPPlatform platform;
        /// <summary>
        /// Top bit of a 32-bit identifier; IsExtendedID treats it as marking an extended ID.
        /// </summary>
        private const uint bit31 = 0x8000_0000;

        #endregion

        #region Constructor

        public CCPMasterCANIdentifier(CCPPlatform platform)
        {
            this.platform = platform;
        }
        #endregion

        /// <summary>
        /// verifies if the canID is extended
        /// </summary>
        private bool IsExtendedID(uint canID)
        {
            //in case CCP identifier most significant bit == "1" -> canID is extended 
            bool isExtended = false;
            // Standard CAN identifiers have 11 bits, so the largest is 2047 (0x7FF). For example,
            // 0x7FF counts as standard, while 0x800 counts as extended, as does any value with bit
            // 31 set.
            if (((bit31 & canID) != 0) || (canID > 2047))
                isExtended = true;
            return isExtended;
        }


        #region Properties

        /// name= CAN_ID_EXT_name 
        /// descr=CAN_ID_EXT_master_descr 
        [SortOrder(50)]
        [LocalizableDisplayName("CAN_ID_EXT_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("CAN_ID_EXT_master_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.HelpID(50389000)]
        public bool Extended
        {
            get
            {
                object val;
                // EvalBool gets the success flag before the value is used, and the unboxing cast
                // below needs the device to have returned a boxed int.
                bool ret = platform.GetDevicePropertyValue("ExtMasterID", out val);
                this.platform.EvalBool(ret);

                return (int)val != 0;
            }
            set
            {
                this.platform.CheckDeviceStateDisconnected();

                object newRawValue = (value != false) ? 1 : 0; //true= 1 = extended, false = 0 = standard
                Boolean ret = this.platform.SetDevicePropertyValue("ExtMasterID", newRawValue);

                this.platform.EvalBool(ret);

                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Extended"));
                }
            }
        }


        /// name= CAN_Master_ID_name
        /// descr=CAN_Master_ID_descr
        [SortOrder(901)]
        [LocalizableDisplayName("CAN_Master_ID_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("CAN_Master_ID_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.DisplayFormat((torneTec.Visualization.PropertyGrid.DisplayFormat.HexShort))]
        [torneTec.Visualization.HelpID(50389001)]
        public int Value
        {
            get
            {
                object val;
                bool ret = platform.GetDevicePropertyValue("MasterIdentifier", out val);
                this.platform.EvalBool(ret);

                return (int)val;
            }
            set
            {
                // Value's setter can also call the Extended setter further down, so on that path
                // the disconnected check runs twice.
                this.platform.CheckDeviceStateDisconnected();

                object newVal = value;
                object correctedValue = null;
                Boolean ret = true;
                // The int is reinterpreted as unsigned, so an input such as
                // unchecked((int)0x80000123) becomes 0x80000123 rather than failing.
                uint canID = (uint)(int)newVal;

                canID = (0x7FFFFFFF) & (canID); //canID mustn't have invalid bits -> sets invalid bits to "0"
                // Only the masked ID goes to VerifyPropertyValue. A non-null correctedValue
                // afterwards means the device proposed a different ID.
                try
                {
                    ((ICcpPlatformBase)this.platform.Device).VerifyPropertyValue(0x10000001, (int)canID, ref correctedValue); //call API verify method
                }
                catch (System.Exception e)
                {
                    // Automation callers get the original exception rethrown with its stack trace
                    // kept. Other callers get no exception and no write, but PropertyChanged is
                    // still raised below.
                    if (this.platform.IsAutomated)
                    {
                        ExceptionDispatchInfo.Capture(e).Throw();
                    }
                    else
                    {
                        ret = false;
                    }
                }

                if (ret == true)
                {
                    if (correctedValue != null) //if correctedValue comes back from API not null, the CAN ID set is not valid and the "corrected" CAN_ID from the API is used instead
                    {
                        // For automation callers, any correction from the device becomes an
                        // ArgumentException instead of a substitution.
                        if (this.platform.IsAutomated)
                        {
                            throw new ArgumentException();
                        }
                        newVal = correctedValue;
                    }

                    // Without a correction, newVal is still the caller's unmasked input, so bit 31
                    // can be set again here. Input 0x80000123 sets Extended to true and stores
                    // 0x123. Input 0x800 sets Extended to true and stores 0x800. Input 0x123
                    // stores 0x123 and leaves Extended unchanged.
                    canID = (uint)(int)newVal;

                    if (IsExtendedID(canID) == true) //parameter CCPIdentifier has type "Long" -> so saving as Integer is not possible -> an extended CAN ID overflows the Integer value -> so we use the Boolean extended to know that the value after & 7FFFFFFF is extended
                    {
                        // Extended is written before MasterIdentifier, through the public setter,
                        // which raises its own PropertyChanged. No path here sets it to false.
                        this.Extended = true;
                        canID = (0x7FFFFFFF) & (canID); //canID mustn't have invalid bits -> sets invalid bits to "0"
                    }

                    // Every path that reaches this write has bit 31 cleared, because a set bit 31
                    // always makes IsExtendedID true.
                    ret = this.platform.SetDevicePropertyValue("MasterIdentifier", canID);
                    this.platform.EvalBool(ret);
                }

                // Raised whether or not the write happened.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
