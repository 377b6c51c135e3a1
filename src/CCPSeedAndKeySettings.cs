/*
 * Exposes three seed-and-key DLL paths of a CCP platform, for a property grid and for COM
 * automation, and stores each under its own device property name (SeedKeyDllCal, SeedKeyDllDaq,
 * SeedKeyDllPgm) on the parent CCPPlatform. The public properties do the real work: getters read
 * the device property, and setters check the connection state, run the device's verifier, store
 * the value and raise PropertyChanged. The explicit IPmCCPSeedAndKeySettings members are the
 * automation entry points. They re-dispatch through an STAInvoker when it asks for that, then run
 * the public property inside an AutomationFlag scope, and setters first honour a configuration
 * lock kept in AppDomain data. The stored paths live in the platform; this object holds only the
 * platform reference and the invoker.
 */
using System;

using System.ComponentModel;
using System.Drawing.Design;

using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.UITypeEditors;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// Settings of seed and key dll's
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("4D8BFE60-E6C4-4419-9270-2589490912B4")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.ComDefaultInterface(typeof(torneTec.PlatformManagement.Automation.IPmCCPSeedAndKeySettings))]
    public class CCPSeedAndKeySettings : IPmCCPSeedAndKeySettings, INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        /// One invoker per instance; the explicit interface accessors ask it whether they must
        /// re-dispatch themselves before they touch the platform.
        /// </summary>
        private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();

        /// <summary>
        /// Parent platform set by the constructor and used by every getter and setter. The
        /// constructor does not check it for null, so a null platform shows up as an exception on
        /// first use, except in ConnectionState, which turns that exception into Disconnected.
        /// </summary>
        private CCPPlatform platform;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="platform">Parent <see cref="CCPPlatform"/> device extension object</param>
        public CCPSeedAndKeySettings(CCPPlatform platform)
        {
            this.platform = platform;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Connection State
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public torneTec.PlatformManagement.Automation.ConnectionState ConnectionState
        {
            // The path properties' DependencyInvokeBinding attributes name this property by the
            // string "ConnectionState", so renaming it would leave those strings pointing at
            // nothing.
            get
            {
                // Disconnected is the fallback: any exception from platform.ConnectionState is
                // swallowed below and this value is returned, so reading the state does not pass
                // platform exceptions on.
                torneTec.PlatformManagement.Automation.ConnectionState connectionState = torneTec.PlatformManagement.Automation.ConnectionState.Disconnected;

                try
                {
                    connectionState = platform.ConnectionState;
                }
                catch (System.Exception)
                {
                }

                return connectionState;
            }
        }

        /// <summary>
        /// Specifies the full path of the SeedAndKeyCALDLL
        /// </summary>

        [torneTec.Visualization.PropertyGrid.LocalizableDisplayName("SK_DLL_CAL_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescription("SK_DLL_CAL_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]

        [torneTec.Visualization.PropertyGrid.SortOrder(50)]

        [torneTec.Visualization.HelpID(50360352)]
        [torneTec.Visualization.PropertyGrid.DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.Disconnected)]
        [global::System.ComponentModel.Editor(typeof(torneTec.PlatformObjects.UITypeEditors.PathDialogUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SeedAndKeyCALDLLFullPath
        {
            get
            {
                object seedKeyDll;
                // The device property is read into an object, and the success flag goes to
                // platform.EvalBool before the value is cast.
                bool ret = platform.GetDevicePropertyValue("SeedKeyDllCal", out seedKeyDll);
                platform.EvalBool(ret);

                // A null value stays null through this cast, while a non-string value would throw
                // InvalidCastException here.
                return (string)seedKeyDll;
            }
            set
            {
                // The connection-state check comes first, so anything it raises happens before the
                // verifier or the device property is touched.
                platform.CheckDeviceStateDisconnected();

                // value2Set starts as the caller's text and may be replaced by the verifier's
                // correctedValue. correctedValue starts as null, so a verifier that leaves it
                // alone means the text is stored exactly as entered.
                object value2Set = value;
                object correctedValue = null;
                bool ret = true;

                // The cast to ICcpPlatformBase sits inside the try, so a device without that
                // interface is handled like any other verifier failure. The number 16777227 is the
                // same one the DAQ and PGM setters pass.
                try
                {
                    ((ICcpPlatformBase)platform.Device).VerifyPropertyValue(16777227, value2Set, ref correctedValue);
                }
                catch (System.Exception ex)
                {
                    if (platform.IsAutomated)
                    {
                        // Automation callers get the verifier's exception rethrown through
                        // ExceptionDispatchInfo, which keeps its original stack trace, and the
                        // setter ends here.
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
                    }

                    // Interactive callers have the exception swallowed, and ret = false skips the
                    // store. The PropertyChanged notification below still fires, so listeners are
                    // told of a change although the stored path is unchanged.
                    ret = false;
                }

                if (ret == true)
                {
                    if (correctedValue != null)
                    {
                        if (platform.IsAutomated)
                        {
                            // Automation callers get an ArgumentException with no message as soon
                            // as the verifier reports anything in correctedValue.
                            throw new System.ArgumentException();
                        }

                        // Interactively, a non-null correctedValue does not reject the edit.
                        // Whatever the verifier returned in correctedValue becomes the value
                        // written to SeedKeyDllCal.
                        value2Set = correctedValue;
                    }

                    // The path is stored under SeedKeyDllCal, apart from the DAQ and PGM names, so
                    // each of the three paths is kept on its own; the success flag again goes to
                    // EvalBool.
                    ret = platform.SetDevicePropertyValue("SeedKeyDllCal", value2Set);
                    platform.EvalBool(ret);
                }

                // Reached whether or not the value was stored, but not when an exception escaped
                // above; the null test skips raising the event when nobody has subscribed.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SeedAndKeyCALDLLFullPath"));
                }
            }
        }

        /// <summary>
        /// Specifies the full path of the SeedAndKeyDAQDLL
        /// </summary>

        [torneTec.Visualization.PropertyGrid.LocalizableDisplayName("SK_DLL_DAQ_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescription("SK_DLL_DAQ_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]

        [torneTec.Visualization.PropertyGrid.SortOrder(40)]

        [torneTec.Visualization.HelpID(50360353)]
        [torneTec.Visualization.PropertyGrid.DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.Disconnected)]
        [global::System.ComponentModel.Editor(typeof(torneTec.PlatformObjects.UITypeEditors.PathDialogUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SeedAndKeyDAQDLLFullPath
        {
            get
            {
                object seedKeyDll;
                // Same pattern as the CAL getter, reading SeedKeyDllDaq instead.
                bool ret = platform.GetDevicePropertyValue("SeedKeyDllDaq", out seedKeyDll);
                platform.EvalBool(ret);

                return (string)seedKeyDll;
            }
            set
            {
                // Same order as the CAL setter: connection check, verification, optional
                // substitution from correctedValue, store, then change notification.
                platform.CheckDeviceStateDisconnected();

                object value2Set = value;
                object correctedValue = null;
                bool ret = true;

                try
                {
                    ((ICcpPlatformBase)platform.Device).VerifyPropertyValue(16777227, value2Set, ref correctedValue);
                }
                catch (System.Exception ex)
                {
                    // As in the CAL setter, automation callers get the verifier's exception
                    // rethrown, while interactive ones continue with ret false, so nothing is
                    // stored but PropertyChanged is still raised.
                    if (platform.IsAutomated)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
                    }

                    ret = false;
                }

                if (ret == true)
                {
                    if (correctedValue != null)
                    {
                        if (platform.IsAutomated)
                        {
                            // A bare ArgumentException with no message, raised as soon as the
                            // verifier reports any correctedValue for an automation caller.
                            throw new System.ArgumentException();
                        }

                        // Interactively, the verifier's correctedValue is written to SeedKeyDllDaq
                        // instead of the entered value.
                        value2Set = correctedValue;
                    }

                    // Stored under SeedKeyDllDaq; the string must match the one the getter reads,
                    // or a written path would not be read back.
                    ret = platform.SetDevicePropertyValue("SeedKeyDllDaq", value2Set);
                    platform.EvalBool(ret);
                }

                if (PropertyChanged != null)
                {
                    // The event argument carries the public property name as a string, so renaming
                    // the property means changing this text too.
                    PropertyChanged(this, new PropertyChangedEventArgs("SeedAndKeyDAQDLLFullPath"));
                }
            }
        }

        /// <summary>
        /// Specifies the full path of the SeedAndKeyPGMDLL
        /// </summary>

        [torneTec.Visualization.PropertyGrid.LocalizableDisplayName("SK_DLL_PGM_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescription("SK_DLL_PGM_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]

        [torneTec.Visualization.PropertyGrid.SortOrder(30)]

        [torneTec.Visualization.HelpID(50360354)]
        [torneTec.Visualization.PropertyGrid.DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.Disconnected)]
        [global::System.ComponentModel.Editor(typeof(torneTec.PlatformObjects.UITypeEditors.PathDialogUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SeedAndKeyPGMDLLFullPath
        {
            get
            {
                object seedKeyDll;
                // Same pattern as the CAL getter, reading SeedKeyDllPgm instead.
                bool ret = platform.GetDevicePropertyValue("SeedKeyDllPgm", out seedKeyDll);
                platform.EvalBool(ret);

                return (string)seedKeyDll;
            }
            set
            {
                // Same order as the CAL setter: connection check, verification, optional
                // substitution from correctedValue, store, then change notification.
                platform.CheckDeviceStateDisconnected();

                object value2Set = value;
                object correctedValue = null;
                bool ret = true;

                try
                {
                    ((ICcpPlatformBase)platform.Device).VerifyPropertyValue(16777227, value2Set, ref correctedValue);
                }
                catch (System.Exception ex)
                {
                    // Automation callers get the verifier's exception rethrown; interactive
                    // callers skip the store but still reach the PropertyChanged notification.
                    if (platform.IsAutomated)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
                    }

                    ret = false;
                }

                if (ret == true)
                {
                    if (correctedValue != null)
                    {
                        if (platform.IsAutomated)
                        {
                            throw new System.ArgumentException();
                        }

                        // Interactively, the verifier's correctedValue is written to SeedKeyDllPgm
                        // instead of the entered value.
                        value2Set = correctedValue;
                    }

                    // Stored under SeedKeyDllPgm, the same name the PGM getter reads.
                    ret = platform.SetDevicePropertyValue("SeedKeyDllPgm", value2Set);
                    platform.EvalBool(ret);
                }

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SeedAndKeyPGMDLLFullPath"));
                }
            }
        }

        #endregion

        #region IPmCCPSeedAndKeySettings Members

        /// <summary>
        /// Automation entry point; the public property keeps the grid attributes and the actual
        /// logic, and this member only routes calls to it.
        /// </summary>
        string IPmCCPSeedAndKeySettings.SeedAndKeyCALDLLFullPath
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The delegate is bound by name to this very get accessor, so
                    // m_STAInvoker.Call runs it again and its result is returned.
                    // Delegate.CreateDelegate throws ArgumentException if the name no longer
                    // matches, so renaming the interface or the property means updating this
                    // string.
                    STAInvoker.STACallWrapper<string> operation = System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this,
                        "torneTec.PlatformManagement.Automation.IPmCCPSeedAndKeySettings.get_SeedAndKeyCALDLLFullPath") as STAInvoker.STACallWrapper<string>;

                    return m_STAInvoker.Call(operation);
                }

                // Otherwise the public getter runs inside an AutomationFlag(true) scope, and the
                // using block disposes the flag both on return and on exception.
                using (new AutomationFlag(true))
                {
                    return this.SeedAndKeyCALDLLFullPath;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The same self-dispatch for the setter: STACallWrapperVoid carries the new
                    // value, and the return below keeps the body from also running on the current
                    // thread.
                    STAInvoker.STACallWrapperVoid<string> operation = System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<string>), this,
                        "torneTec.PlatformManagement.Automation.IPmCCPSeedAndKeySettings.set_SeedAndKeyCALDLLFullPath")
                        as STAInvoker.STACallWrapperVoid<string>;

                    m_STAInvoker.Call(operation, value);
                    return;
                }

                using (new AutomationFlag(true))
                {
                    // Configuration lock: it applies only when the AppDomain data under this key
                    // is an object[] of exactly two items, the first being bool false and the
                    // second a string, and then that string becomes the message of an
                    // InvalidOperationException. For example, {false, "Locked"} throws with
                    // "Locked", while {true, "Locked"}, {false, null} or a three-item array let
                    // the write go on. The lock is checked before the public setter, so a locked
                    // configuration never reaches the connection check or the verifier.
                    if (System.AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is object[] dataArray)
                    {
                        if (dataArray.Length == 2 && dataArray[0] is bool allowed && (false == allowed))
                        {
                            if (dataArray[1] is string message)
                            {
                                throw new System.InvalidOperationException(message);
                            }
                        }
                    }

                    // Delegates to the public setter, so automation writes go through the same
                    // check, verify, store and notify steps, where the IsAutomated branches decide
                    // between throwing and the interactive fallback.
                    this.SeedAndKeyCALDLLFullPath = value;
                }
            }
        }

        string IPmCCPSeedAndKeySettings.SeedAndKeyDAQDLLFullPath
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same by-name self-dispatch as the CAL getter, bound to
                    // get_SeedAndKeyDAQDLLFullPath.
                    STAInvoker.STACallWrapper<string> operation = System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this,
                        "torneTec.PlatformManagement.Automation.IPmCCPSeedAndKeySettings.get_SeedAndKeyDAQDLLFullPath") as STAInvoker.STACallWrapper<string>;

                    return m_STAInvoker.Call(operation);
                }

                using (new AutomationFlag(true))
                {
                    return this.SeedAndKeyDAQDLLFullPath;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<string> operation = System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<string>), this,
                        "torneTec.PlatformManagement.Automation.IPmCCPSeedAndKeySettings.set_SeedAndKeyDAQDLLFullPath")
                        as STAInvoker.STACallWrapperVoid<string>;

                    m_STAInvoker.Call(operation, value);
                    return;
                }

                using (new AutomationFlag(true))
                {
                    // The same two-item configuration lock as in the CAL setter; any other shape
                    // of AppDomain data lets the write through.
                    if (System.AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is object[] dataArray)
                    {
                        if (dataArray.Length == 2 && dataArray[0] is bool allowed && (false == allowed))
                        {
                            if (dataArray[1] is string message)
                            {
                                throw new System.InvalidOperationException(message);
                            }
                        }
                    }

                    // Runs the public DAQ setter with its own verification and its SeedKeyDllDaq
                    // storage.
                    this.SeedAndKeyDAQDLLFullPath = value;
                }
            }
        }

        string IPmCCPSeedAndKeySettings.SeedAndKeyPGMDLLFullPath
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same by-name self-dispatch, bound to get_SeedAndKeyPGMDLLFullPath; that
                    // string must follow any rename.
                    STAInvoker.STACallWrapper<string> operation = System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<string>), this,
                        "torneTec.PlatformManagement.Automation.IPmCCPSeedAndKeySettings.get_SeedAndKeyPGMDLLFullPath") as STAInvoker.STACallWrapper<string>;

                    return m_STAInvoker.Call(operation);
                }

                using (new AutomationFlag(true))
                {
                    return this.SeedAndKeyPGMDLLFullPath;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapperVoid<string> operation = System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapperVoid<string>), this,
                        "torneTec.PlatformManagement.Automation.IPmCCPSeedAndKeySettings.set_SeedAndKeyPGMDLLFullPath")
                        as STAInvoker.STACallWrapperVoid<string>;

                    m_STAInvoker.Call(operation, value);
                    return;
                }

                using (new AutomationFlag(true))
                {
                    // The same configuration lock, checked before the public PGM setter runs.
                    if (System.AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") is object[] dataArray)
                    {
                        if (dataArray.Length == 2 && dataArray[0] is bool allowed && (false == allowed))
                        {
                            if (dataArray[1] is string message)
                            {
                                throw new System.InvalidOperationException(message);
                            }
                        }
                    }

                    // The public PGM setter does the verification, storage and change
                    // notification.
                    this.SeedAndKeyPGMDLLFullPath = value;
                }
            }
        }

        #endregion
                
        /// <summary>
        /// Raised only by the three public setters, each with its own property name; automation
        /// writes raise it because they call those setters.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
