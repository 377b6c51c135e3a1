/*
 * Exposes a device's working page address and address extension as two int properties, both as
 * property-grid members and through the COM interface IPmCCPWorkingPage. The public getters read
 * named values from the owning CCPPlatform and pass the success flag to EvalBool. The public
 * setters require a disconnected device, let the device verify the value and possibly suggest a
 * replacement, write through the platform, and raise PropertyChanged. The explicit interface
 * members hand the call to the STA thread through STAInvoker when needed, run inside an
 * AutomationFlag scope, and for writes first consult an AppDomain entry that can block
 * configuration.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.PlatformManagement.Automation;
using System.Runtime.ExceptionServices;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// COM clients get IPmCCPWorkingPage as the default interface, and the fixed GUID is the class
    /// identity used for COM registration, so changing it breaks existing registrations.
    /// </summary>
    [ComVisible(true), ComDefaultInterface(typeof(IPmCCPWorkingPage)), Guid("65A34379-15C7-4329-AAE5-BF6952D35775")]
    public class CCPWorkingPage : IPmCCPWorkingPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Each instance has its own invoker, and its InvokeRequired decides whether an interface
        /// call is forwarded or runs directly.
        /// </summary>
        private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();

        /// <summary>
        /// Every read, write and state check goes through this platform, and it is never
        /// null-checked, so a null argument fails on the first property access.
        /// </summary>
        private CCPPlatform platform;

        public CCPWorkingPage(CCPPlatform platform)
        {
            this.platform = platform;
        }

        /// <summary>
        /// The value is shown in hexadecimal, and the binding to ConnectionState.Disconnected
        /// matches the disconnected check in the setter.
        /// </summary>
        [torneTec.Visualization.PropertyGrid.SortOrder(2040)]
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayName("IDS_DISPLAY_NAME_WP_PAGE_ADDR", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescription("IDS_DESCRIPTION_WP_PAGE_ADDR", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.Disconnected)]
        [torneTec.Visualization.HelpID(50360336)]
        [torneTec.Visualization.PropertyGrid.DisplayFormat(torneTec.Visualization.PropertyGrid.DisplayFormat.Hexadecimal)]
        public int Address
        {
            get { 
                object val;
                // The result is unboxed as Int32 below, so the platform must return a boxed int:
                // another type throws InvalidCastException and null throws NullReferenceException.
                bool ret = platform.GetDevicePropertyValue("WPAddress", out val);

                platform.EvalBool(ret);
                return (Int32)val;
            }
            set
            {
                // The disconnected check runs before any device verification or write.
                platform.CheckDeviceStateDisconnected();

                object val = value;
                object suggestedVal = null;
                bool okForExecution = true;
                // The device checks the value under a numeric property ID and may fill
                // suggestedVal with a replacement it prefers.
                try
                {
                    ((torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP.ICcpPlatformBase)this.platform.Device)
                        .VerifyPropertyValue(536969913, val, ref suggestedVal);
                }
                catch (System.Exception ex)
                {
                    // Automated callers get the original exception rethrown with its stack trace
                    // kept, while interactive callers have the write skipped without an error.
                    if (platform.IsAutomated)
                    {
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    }
                    else
                    {
                        okForExecution = false;
                    }
                }

                if (okForExecution)
                {
                    // A suggestion is an error for automated callers, an ArgumentException with no
                    // message, but is written instead of the entered value for interactive
                    // callers.
                    if (suggestedVal != null)
                    {
                        if (platform.IsAutomated)
                        {
                            throw new System.ArgumentException();
                        }
                        else
                        {
                            val = suggestedVal;
                        }
                    }

                    // Use device platform to set property value
                    okForExecution = platform.SetDevicePropertyValue("WPAddress", val);

                    platform.EvalBool(okForExecution);
                }

                // The event fires even when verification failed and nothing was written, so
                // listeners can re-read the unchanged device value.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Address"));
                }
            }
        }

        [torneTec.Visualization.PropertyGrid.SortOrder(2030)]
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayName("IDS_DISPLAY_NAME_WP_PAGE_ADDR_EXT", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescription("IDS_DESCRIPTION_WP_PAGE_ADDR_EXT", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.Disconnected)]
        [torneTec.Visualization.HelpID(50360337)]
        [torneTec.Visualization.PropertyGrid.DisplayFormat(torneTec.Visualization.PropertyGrid.DisplayFormat.Hexadecimal)]
        public int AddressExtension
        {
            get
            {
                object val;
                // Same unboxing rule as Address: the platform must return a boxed int for
                // "WPAddressExt".
                bool ret = platform.GetDevicePropertyValue("WPAddressExt", out val);

                platform.EvalBool(ret);
                return (Int32)val;
            }
            set
            {
                // Same flow as the Address setter, with the name "WPAddressExt" and its own
                // verification ID.
                platform.CheckDeviceStateDisconnected();

                object val = value;
                object suggestedVal = null;
                bool okForExecution = true;
                try
                {
                    ((torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP.ICcpPlatformBase)this.platform.Device)
                        .VerifyPropertyValue(536969914, val, ref suggestedVal);
                }
                catch (System.Exception ex)
                {
                    // As for Address, automated callers see the verification exception and
                    // interactive callers silently skip the write.
                    if (platform.IsAutomated)
                    {
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    }
                    else
                    {
                        okForExecution = false;
                    }
                }

                if (okForExecution)
                {
                    if (suggestedVal != null)
                    {
                        if (platform.IsAutomated)
                        {
                            throw new System.ArgumentException();
                        }
                        else
                        {
                            val = suggestedVal;
                        }
                    }

                    // Use device platform to set property value
                    okForExecution = platform.SetDevicePropertyValue("WPAddressExt", val);

                    platform.EvalBool(okForExecution);
                }

                // Raised whether or not the write happened, like the Address setter.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("AddressExtension"));
                }
            }
        }


        /// <summary>
        /// COM entry point, which delegates to the public property after thread and permission
        /// handling.
        /// </summary>
        int IPmCCPWorkingPage.Address
        {
            get { 

                // Off the STA thread, the lambda re-enters this same member through the invoker,
                // which then takes the direct branch.
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<int> del = new torneTec.Common.Automation.STAInvoker.STACallWrapper<int>(() => ((IPmCCPWorkingPage)this).Address);
                    return m_STAInvoker.Call<int>(del);
                }
                else
                {
                    // The flag scope is disposed when the getter returns, including when the read
                    // throws.
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        return Address;
                    }
                }
            }
            set {

                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int> del = new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int>(v => ((IPmCCPWorkingPage)this).Address = v);
                    m_STAInvoker.Call<int>(del, value);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        // The entry is expected as object[2] {bool, string}. Only {false, non-null
                        // string} throws, using that string as the message, for example {false,
                        // "msg"}. A missing entry, another shape, {true, ...} or {false, null}
                        // lets the write go ahead.
                        Object val = System.AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed");
                        Object[] objArray = val as Object[];

                        if (objArray != null)
                        {
                            if (objArray.Length == 2)
                            {
                                if (objArray[0] is bool)
                                {
                                    bool isConfigAllowed = (bool)objArray[0];
                                    if (isConfigAllowed == false)
                                    {
                                        String strErrMsg = objArray[1] as String;
                                        if (strErrMsg != null)
                                            throw new InvalidOperationException(strErrMsg);
                                    }
                                }
                            }
                        }


                        // Assigning the public property applies the disconnected check, device
                        // verification and PropertyChanged notification.
                        Address = value;
                    }
                }
            }
        }

        int IPmCCPWorkingPage.AddressExtension
        {
            get { 

                // Same marshalling as the Address getter, re-entering this member on the STA
                // thread.
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapper<int> del = new torneTec.Common.Automation.STAInvoker.STACallWrapper<int>(() => ((IPmCCPWorkingPage)this).AddressExtension);
                    return m_STAInvoker.Call<int>(del);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        return AddressExtension;
                    }
                }
            }
            set
            {

                // Same marshalling and permission check as the Address setter.
                if (m_STAInvoker.InvokeRequired)
                {
                    torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int> del = new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int>(v => ((IPmCCPWorkingPage)this).AddressExtension = v);
                    m_STAInvoker.Call<int>(del, value);
                }
                else
                {
                    using (new torneTec.Common.Automation.AutomationFlag(true))
                    {
                        Object val = System.AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed");
                        Object[] objArray = val as Object[];

                        if (objArray != null)
                        {
                            if (objArray.Length == 2)
                            {
                                if (objArray[0] is bool)
                                {
                                    bool isConfigAllowed = (bool)objArray[0];
                                    if (isConfigAllowed == false)
                                    {
                                        String strErrMsg = objArray[1] as String;
                                        if (strErrMsg != null)
                                            throw new InvalidOperationException(strErrMsg);
                                    }
                                }
                            }
                        }

                        // Goes through the public setter, so the full verification path applies.
                        AddressExtension = value;
                    }
                }
            }
        }
        
        #region INotifyPropertyChanged Members
        /// <summary>
        /// Raised by both public setters with the names "Address" and "AddressExtension", so
        /// interface writes notify through them too.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
