/*
 * Exposes a CCP platform's two device address values, RPAddress and RPAddressExt, to a property
 * grid and to COM automation. The explicit IPmCCPReferencePage members move the call onto the STA
 * thread when needed, mark the thread as automated, check an app-domain configuration flag on
 * writes, and then delegate to the public properties. The public properties do the real work
 * through the shared CCPPlatform. Reads fetch a named device value, and writes require a
 * disconnected device, verify the value with the device, store it and raise PropertyChanged.
 * Whether the platform reports itself as automated changes how verification failures and adapted
 * values are handled.
 */
using torneTec.PlatformManagement.Automation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Common.Automation;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// COM clients use IPmCCPReferencePage as the default interface, so they reach the explicit
    /// members below rather than the public properties directly.
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmCCPReferencePage))]
    [Guid("4669F0EA-1DDB-46DF-BF43-3DCE13E8D62F")]
    public class CCPReferencePage : IPmCCPReferencePage, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// This is the single accessor for every read, write, state check and automation query, and
        /// it is set only by the constructor.
        /// </summary>
        private CCPPlatform platform;

        /// <summary>
        /// Each instance decides through its own invoker whether the current thread must hand off
        /// to the STA thread.
        /// </summary>
        private STAInvoker m_STAInvoker = new STAInvoker();

        int IPmCCPReferencePage.Address
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Invoke STACall in STA thread
                    STAInvoker.STACallWrapper<int> callback = (STAInvoker.STACallWrapper<int>)System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmCCPReferencePage.get_Address");
                    return m_STAInvoker.Call(callback);
                }
                // Mark this thread to be within automation model
                // This will give meaning to methods like IsAutomated
                using (new AutomationFlag(true))
                {
                    // Reading the public property while the flag is active runs the platform's
                    // checks in automated context.
                    return Address;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Invoke STACall in STA thread
                    STAInvoker.STACallWrapperVoid<int> callback = (STAInvoker.STACallWrapperVoid<int>)System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmCCPReferencePage.set_Address");
                    m_STAInvoker.Call(callback, value);
                    // Without this return, the setter would also run locally on the calling thread
                    // after the marshalled call.
                    return;
                }
                // Mark this thread to be within automation model
                // This will give meaning to methods like IsAutomated
                using (new AutomationFlag(true))
                {
                    // Configuration of parameters is only allowed in configuration mode.
                    // In running mode callers will get an exception. This is managed in the platform.
                    object[] configurationAllowed = System.AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (configurationAllowed != null)
                    {
                        // Only a false bool paired with a string blocks the write. For example,
                        // {false, "text"} throws with "text", but {false, 5}, {true, "text"}, a
                        // missing slot or an array of any other length all let the value through.
                        if (configurationAllowed.Length == 2 && configurationAllowed[0] is bool && (bool)configurationAllowed[0] == false)
                        {
                            if (configurationAllowed[1] is string exceptionMessage)
                            {
                                throw new System.InvalidOperationException(exceptionMessage);
                            }
                        }
                    }
                    // Assigning the public property inside the flag means verification errors are
                    // rethrown and adapted values are rejected rather than silently applied.
                    Address = value;
                }
            }
        }


        /// <summary>
        /// This follows the same marshalling, flag and configuration-check sequence as Address,
        /// with its own delegate names and target property.
        /// </summary>
        int IPmCCPReferencePage.AddressExtension
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Invoke STACall in STA thread
                    STAInvoker.STACallWrapper<int> callback = (STAInvoker.STACallWrapper<int>)System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<int>), this, "torneTec.PlatformManagement.Automation.IPmCCPReferencePage.get_AddressExtension");
                    return m_STAInvoker.Call(callback);
                }
                // Mark this thread to be within automation model
                // This will give meaning to methods like IsAutomated
                using (new AutomationFlag(true))
                {
                    return AddressExtension;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Invoke STACall in STA thread
                    STAInvoker.STACallWrapperVoid<int> callback = (STAInvoker.STACallWrapperVoid<int>)System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<int>), this, "torneTec.PlatformManagement.Automation.IPmCCPReferencePage.set_AddressExtension");
                    m_STAInvoker.Call(callback, value);
                    return;
                }
                // Mark this thread to be within automation model
                // This will give meaning to methods like IsAutomated
                using (new AutomationFlag(true))
                {
                    // Configuration of parameters is only allowed in configuration mode.
                    // In running mode callers will get an exception. This is managed in the platform.
                    object[] configurationAllowed = System.AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                    if (configurationAllowed != null)
                    {
                        if (configurationAllowed.Length == 2 && configurationAllowed[0] is bool && (bool)configurationAllowed[0] == false)
                        {
                            if (configurationAllowed[1] is string exceptionMessage)
                            {
                                throw new System.InvalidOperationException(exceptionMessage);
                            }
                        }
                    }
                    // The value is passed to the public setter, which does its own
                    // disconnected-state check and device verification.
                    AddressExtension = value;
                }
            }
        }



        /// <summary>
        /// The platform is stored without a null check, so a null argument only fails with
        /// NullReferenceException on the first property access.
        /// </summary>
        public CCPReferencePage(CCPPlatform platform)
        {
            this.platform = platform;
        }

        /// <summary>
        /// Grid metadata takes the display name and description from localized resources and shows
        /// the value in hexadecimal.
        /// </summary>
        [SortOrder(2020)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_RP_PAGE_ADDR", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("IDS_DESCRIPTION_RP_PAGE_ADDR", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [HelpID(50360333)]
        [DisplayFormat(DisplayFormat.Hexadecimal)]
        public int Address
        {
            get
            {
                object val;
                // The success flag goes to EvalBool before the unboxing cast. That cast throws if
                // the returned object is null or not a boxed int.
                bool res = platform.GetDevicePropertyValue("RPAddress", out val);
                platform.EvalBool(res);
                return (int)val;
            }
            set
            {
                // The write is refused before verification unless the device is disconnected.
                platform.CheckDeviceStateDisconnected();
                object val = value;
                object adaptedValue = null;
                bool noException = true;
                try
                {
                    ICcpPlatformBase device = (ICcpPlatformBase)platform.Device;
                    // Verification addresses the property by this numeric ID while storage uses
                    // the name "RPAddress", so the two must be kept in step.
                    int propId = 536969913;
                    // A null adaptedValue after the call means the device accepted the value as
                    // given. A non-null value is the device's replacement.
                    device.VerifyPropertyValue(propId, val, ref adaptedValue);
                }
                catch (System.Exception ex)
                {
                    // Automated callers get the original exception with its stack trace preserved.
                    // Interactive callers have the failure swallowed, and nothing is written.
                    if (platform.IsAutomated)
                    {
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    }
                    else
                    {
                        noException = false;
                    }
                }
                if (noException)
                {
                    // With automation on, a proposed replacement is rejected with
                    // ArgumentException and nothing is stored. Interactively, the replacement is
                    // written instead, so entering 5 when the device adapts it to 4 stores 4.
                    if (adaptedValue != null)
                    {
                        if (platform.IsAutomated)
                        {
                            throw new System.ArgumentException();
                        }
                        val = adaptedValue;
                    }
                    // noException is reused here to hold the store result, which EvalBool then
                    // evaluates.
                    noException = platform.SetDevicePropertyValue("RPAddress", val);
                    platform.EvalBool(noException);
                }
                // The notification fires even after a swallowed verification failure, so listeners
                // see a change event although the stored value is unchanged. It is skipped only
                // when an exception escapes.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Address"));
                }
            }
        }

        /// <summary>
        /// This mirrors Address, using the name "RPAddressExt", its own verification ID and a lower
        /// sort order.
        /// </summary>
        [SortOrder(2010)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_RP_PAGE_ADDR_EXT", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("IDS_DESCRIPTION_RP_PAGE_ADDR_EXT", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [HelpID(50360334)]
        [DisplayFormat(DisplayFormat.Hexadecimal)]
        public int AddressExtension
        {
            get
            {
                object val;
                // This follows the same read path as Address, and a non-int or null result throws
                // at the cast.
                bool res = platform.GetDevicePropertyValue("RPAddressExt", out val);
                platform.EvalBool(res);
                return (int)val;
            }
            set
            {
                // The extension shares the Address rule that writes are accepted only while the
                // device is disconnected.
                platform.CheckDeviceStateDisconnected();
                object val = value;
                object adaptedValue = null;
                bool noException = true;
                try
                {
                    ICcpPlatformBase device = (ICcpPlatformBase)platform.Device;
                    int propId = 536969914;
                    device.VerifyPropertyValue(propId, val, ref adaptedValue);
                }
                catch (System.Exception ex)
                {
                    // Automated callers get the original exception, while interactive failures
                    // skip the store but still raise the event below.
                    if (platform.IsAutomated)
                    {
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    }
                    else
                    {
                        noException = false;
                    }
                }
                if (noException)
                {
                    // An adapted value is refused under automation and silently substituted
                    // otherwise.
                    if (adaptedValue != null)
                    {
                        if (platform.IsAutomated)
                        {
                            throw new System.ArgumentException();
                        }
                        val = adaptedValue;
                    }
                    noException = platform.SetDevicePropertyValue("RPAddressExt", val);
                    platform.EvalBool(noException);
                }
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AddressExtension"));
                }
            }
        }
        /// <summary>
        /// Both public setters raise this event with their own property name after each attempted
        /// write that does not throw.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
