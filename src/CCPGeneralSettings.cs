/*
 * Exposes the general settings of a CCP calibration device to COM clients through explicit
 * implementations of IPmCCPGeneralSettings. Every explicit member first checks
 * m_STAInvoker.InvokeRequired and, when it is true, hands the same member to m_STAInvoker.Call and
 * returns whatever that yields. Otherwise the member reads or writes the inherited property of the
 * same name inside a using block that keeps an AutomationFlag created with true alive. Each setter
 * also reads the ConfigurationAllowed slot of the current AppDomain and throws
 * InvalidOperationException with the stored message when that slot forbids configuration. The
 * public StartUnplugged override only forwards to the base and adds property grid metadata.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Automation = torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// The COM implementation of the CCP general settings.
    /// </summary>
    /// <seealso cref="torneTec.PlatformManagement.Automation.IPmCCPGeneralSettings" />
    [ComVisible(true)]
    [ComDefaultInterface(typeof(Automation.IPmCCPGeneralSettings))]
    [Guid("433C1993-F59B-46BA-8185-952AF883454A")]
    public class CCPGeneralSettings : Common.Inheritance.InheritanceGeneralSettingsBaseCalibrationDevice, Automation.IPmCCPGeneralSettings
    {
        /// <summary>
        /// The same object handed to the base constructor, kept here with its CCP-specific type.
        /// </summary>
        private CCPPlatform platform;
        /// <summary>
        /// Created once per instance by the field initializer, so it exists before any interface
        /// member can run; every explicit member below consults it before touching a setting.
        /// </summary>
        private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();

        /// <summary>
        /// Initializes a new instance of the <see cref="CCPGeneralSettings"/> class.
        /// </summary>
        /// <param name="platform">The platform.</param>
        public CCPGeneralSettings(DeviceExtensionBase platform) : base(platform)
        {
            // The cast throws InvalidCastException if the argument is not a CCPPlatform. The base
            // constructor has already run with the argument by the time this line executes.
            this.platform = (CCPPlatform)platform;
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IPmCCPGeneralSettings reference such
        /// as a COM client's. The public or inherited property of the same name is a separate
        /// member that this one wraps.
        /// </summary>
        Automation.AutomaticReconnectBehavior Automation.IPmCCPGeneralSettings.AutomaticReconnectBehavior
        {
            get
            {
                // The lambda casts this to the interface so that Call re-enters this explicit
                // getter rather than the inherited property. The value produced there is returned
                // unchanged.
                if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<Automation.AutomaticReconnectBehavior>(() => ((Automation.IPmCCPGeneralSettings)this).AutomaticReconnectBehavior));

                // The flag object lives exactly as long as the block. Its Dispose runs when the
                // block exits, whether the body returns normally or throws.
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // Without an interface cast, this unqualified name binds to the class's own or
                    // inherited property, not to the explicit member. That is why the read does
                    // not recurse into this getter.
                    return AutomaticReconnectBehavior;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The value travels as a separate argument to Call and arrives in the lambda
                    // as v, so the re-entered setter receives exactly what the caller passed.
                    m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<Automation.AutomaticReconnectBehavior>(v => ((Automation.IPmCCPGeneralSettings)this).AutomaticReconnectBehavior = v), value);
                    // Returning here keeps the assignment from also running on the current thread
                    // after the invoker has already performed it.
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // The set is refused only when the slot holds an object[] of exactly two
                    // elements whose first is a bool false and whose second is a string. For
                    // example, {false, message} throws with that message, while {false, null},
                    // {true, message}, a three-element array or an empty slot all let the
                    // assignment go ahead. The check runs inside the flag block, so the flag is
                    // disposed even when the exception is thrown.
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[]; if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0]) { string message = data[1] as string; if (message != null) throw new InvalidOperationException(message); }

                    // This line is reached only after the configuration check has passed, so a
                    // refused set leaves the inherited value untouched.
                    AutomaticReconnectBehavior = value;
                }
            }
        }

        /// <summary>
        /// Same shape as AutomaticReconnectBehavior: a redirect through the invoker, a flag-scoped
        /// access, and a configuration check before any write.
        /// </summary>
        bool Automation.IPmCCPGeneralSettings.ConfirmAutomaticPageSwitch
        {
            get
            {
                // The wrapper is typed on bool here, matching the interface property, so Call
                // returns the bool produced by the re-entered getter.
                if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>(() => ((Automation.IPmCCPGeneralSettings)this).ConfirmAutomaticPageSwitch));

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return ConfirmAutomaticPageSwitch;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>(v => ((Automation.IPmCCPGeneralSettings)this).ConfirmAutomaticPageSwitch = v), value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // A refused set throws from here, and ConfirmAutomaticPageSwitch keeps its
                    // previous value.
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[]; if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0]) { string message = data[1] as string; if (message != null) throw new InvalidOperationException(message); }

                    ConfirmAutomaticPageSwitch = value;
                }
            }
        }

        /// <summary>
        /// Follows the same invoker, flag and configuration-check sequence as the members above it.
        /// </summary>
        bool Automation.IPmCCPGeneralSettings.CrossRead
        {
            get
            {
                if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>(() => ((Automation.IPmCCPGeneralSettings)this).CrossRead));

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return CrossRead;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>(v => ((Automation.IPmCCPGeneralSettings)this).CrossRead = v), value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // The AppDomain slot is read on every set rather than cached, so a change to
                    // that slot takes effect on the very next assignment.
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[]; if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0]) { string message = data[1] as string; if (message != null) throw new InvalidOperationException(message); }

                    CrossRead = value;
                }
            }
        }

        /// <summary>
        /// Same pattern again. A read through this member never consults the configuration slot;
        /// only writes can be refused.
        /// </summary>
        bool Automation.IPmCCPGeneralSettings.DisplayStatusInformation
        {
            get
            {
                if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>(() => ((Automation.IPmCCPGeneralSettings)this).DisplayStatusInformation));

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return DisplayStatusInformation;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>(v => ((Automation.IPmCCPGeneralSettings)this).DisplayStatusInformation = v), value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[]; if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0]) { string message = data[1] as string; if (message != null) throw new InvalidOperationException(message); }

                    DisplayStatusInformation = value;
                }
            }
        }

        /// <summary>
        /// Follows the same sequence as the other explicit members. A COM write to EnablePlatform
        /// is subject to the same configuration gate as every other setting here.
        /// </summary>
        bool Automation.IPmCCPGeneralSettings.EnablePlatform
        {
            get
            {
                if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>(() => ((Automation.IPmCCPGeneralSettings)this).EnablePlatform));

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return EnablePlatform;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>(v => ((Automation.IPmCCPGeneralSettings)this).EnablePlatform = v), value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[]; if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0]) { string message = data[1] as string; if (message != null) throw new InvalidOperationException(message); }

                    EnablePlatform = value;
                }
            }
        }

        /// <summary>
        /// Identical in structure to EnablePlatform, wrapping the inherited
        /// EnableResynchronizePlatform.
        /// </summary>
        bool Automation.IPmCCPGeneralSettings.EnableResynchronizePlatform
        {
            get
            {
                if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>(() => ((Automation.IPmCCPGeneralSettings)this).EnableResynchronizePlatform));

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return EnableResynchronizePlatform;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>(v => ((Automation.IPmCCPGeneralSettings)this).EnableResynchronizePlatform = v), value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[]; if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0]) { string message = data[1] as string; if (message != null) throw new InvalidOperationException(message); }

                    EnableResynchronizePlatform = value;
                }
            }
        }

        /// <summary>
        /// The wrapper types use Automation.InitialPageType, so the enum value passes through the
        /// invoker without conversion.
        /// </summary>
        Automation.InitialPageType Automation.IPmCCPGeneralSettings.InitialPage
        {
            get
            {
                if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<Automation.InitialPageType>(() => ((Automation.IPmCCPGeneralSettings)this).InitialPage));

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return InitialPage;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<Automation.InitialPageType>(v => ((Automation.IPmCCPGeneralSettings)this).InitialPage = v), value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[]; if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0]) { string message = data[1] as string; if (message != null) throw new InvalidOperationException(message); }

                    InitialPage = value;
                }
            }
        }

        /// <summary>
        /// Unlike most members here, both accessors name base explicitly, so any override of
        /// ModelIsExecutedInRealTime declared in this class would be bypassed by COM access.
        /// </summary>
        bool Automation.IPmCCPGeneralSettings.ModelIsExecutedInRealTime
        {
            get
            {
                if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>(() => ((Automation.IPmCCPGeneralSettings)this).ModelIsExecutedInRealTime));

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // With base., the call goes straight to the base class implementation instead
                    // of the most derived override.
                    return base.ModelIsExecutedInRealTime;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>(v => ((Automation.IPmCCPGeneralSettings)this).ModelIsExecutedInRealTime = v), value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[]; if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0]) { string message = data[1] as string; if (message != null) throw new InvalidOperationException(message); }

                    // Same as the getter: the write goes to the base implementation after the
                    // configuration check succeeds.
                    base.ModelIsExecutedInRealTime = value;
                }
            }
        }

        /// <summary>
        /// Resume and start behaviours share the OnlineCalibrationBehavior enum type. Whether a
        /// given value is acceptable can be asked through SupportsResumeOnlineCalibrationBehavior
        /// below; this setter itself does not call that check.
        /// </summary>
        Automation.OnlineCalibrationBehavior Automation.IPmCCPGeneralSettings.ResumeOnlineCalibrationBehavior
        {
            get
            {
                if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<Automation.OnlineCalibrationBehavior>(() => ((Automation.IPmCCPGeneralSettings)this).ResumeOnlineCalibrationBehavior));

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return ResumeOnlineCalibrationBehavior;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<Automation.OnlineCalibrationBehavior>(v => ((Automation.IPmCCPGeneralSettings)this).ResumeOnlineCalibrationBehavior = v), value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[]; if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0]) { string message = data[1] as string; if (message != null) throw new InvalidOperationException(message); }

                    ResumeOnlineCalibrationBehavior = value;
                }
            }
        }

        /// <summary>
        /// Mirrors ResumeOnlineCalibrationBehavior for the start behaviour, with the same invoker,
        /// flag and configuration-check steps.
        /// </summary>
        Automation.OnlineCalibrationBehavior Automation.IPmCCPGeneralSettings.StartOnlineCalibrationBehavior
        {
            get
            {
                if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<Automation.OnlineCalibrationBehavior>(() => ((Automation.IPmCCPGeneralSettings)this).StartOnlineCalibrationBehavior));

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return StartOnlineCalibrationBehavior;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<Automation.OnlineCalibrationBehavior>(v => ((Automation.IPmCCPGeneralSettings)this).StartOnlineCalibrationBehavior = v), value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[]; if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0]) { string message = data[1] as string; if (message != null) throw new InvalidOperationException(message); }

                    StartOnlineCalibrationBehavior = value;
                }
            }
        }

        /// <summary>
        /// Both accessors go through base.StartUnplugged and therefore skip the public override at
        /// the end of this class. Any logic added to that override would not be reached from COM.
        /// </summary>
        bool Automation.IPmCCPGeneralSettings.StartUnplugged
        {
            get
            {
                if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>(() => ((Automation.IPmCCPGeneralSettings)this).StartUnplugged));

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    // Because base. is used, the read resolves to the base implementation, not
                    // this class's public override.
                    return base.StartUnplugged;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>(v => ((Automation.IPmCCPGeneralSettings)this).StartUnplugged = v), value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[]; if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0]) { string message = data[1] as string; if (message != null) throw new InvalidOperationException(message); }

                    // The write also targets the base implementation and happens only after the
                    // configuration check passes.
                    base.StartUnplugged = value;
                }
            }
        }

        /// <summary>
        /// Last of the property wrappers, following the same sequence as the ones above.
        /// </summary>
        bool Automation.IPmCCPGeneralSettings.VerifyPageConsistency
        {
            get
            {
                if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool>(() => ((Automation.IPmCCPGeneralSettings)this).VerifyPageConsistency));

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return VerifyPageConsistency;
                }
            }
            set
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<bool>(v => ((Automation.IPmCCPGeneralSettings)this).VerifyPageConsistency = v), value);
                    return;
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    object[] data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[]; if (data != null && data.Length == 2 && data[0] is bool && !(bool)data[0]) { string message = data[1] as string; if (message != null) throw new InvalidOperationException(message); }

                    // The assignment runs after the configuration check and before the flag block
                    // ends.
                    VerifyPageConsistency = value;
                }

            }
        }

        /// <summary>
        /// A query method, so it has no configuration check. Behavior is passed to Call as a
        /// separate argument, and a method group on the interface replaces the lambda used by the
        /// properties.
        /// </summary>
        bool Automation.IPmCCPGeneralSettings.SupportsResumeOnlineCalibrationBehavior(Automation.OnlineCalibrationBehavior Behavior)
        {
            // The two-parameter wrapper type carries the bool result and the enum argument, so the
            // re-entered method receives the same Behavior.
            if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool, Automation.OnlineCalibrationBehavior>(((Automation.IPmCCPGeneralSettings)this).SupportsResumeOnlineCalibrationBehavior), Behavior);

            using (new torneTec.Common.Automation.AutomationFlag(true))
            {
                // Delegates to the base class's check, and its answer is returned as is.
                return base.SupportsResumeOnlineCalibrationBehavior(Behavior);
            }
        }

        /// <summary>
        /// Same structure as SupportsResumeOnlineCalibrationBehavior, applied to the start
        /// behaviour.
        /// </summary>
        bool Automation.IPmCCPGeneralSettings.SupportsStartOnlineCalibrationBehavior(Automation.OnlineCalibrationBehavior Behavior)
        {
            if (m_STAInvoker.InvokeRequired) return m_STAInvoker.Call(new torneTec.Common.Automation.STAInvoker.STACallWrapper<bool, Automation.OnlineCalibrationBehavior>(((Automation.IPmCCPGeneralSettings)this).SupportsStartOnlineCalibrationBehavior), Behavior);

            using (new torneTec.Common.Automation.AutomationFlag(true))
            {
                // The base method decides support. The flag scope surrounds the call just as it
                // does for the property reads.
                return base.SupportsStartOnlineCalibrationBehavior(Behavior);
            }
        }

        //CCP specific
        [Visualization.PropertyGrid.SortOrder(-20)]
        [Visualization.PropertyGrid.LocalizableDisplayName("XCP_START_UNPLUGGED_NAME", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [Visualization.PropertyGrid.LocalizableDescription("XCP_START_UNPLUGGED_DESCRIPTION", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [Visualization.PropertyGrid.DependencyInvokeBinding("ConnectionState", Automation.ConnectionState.Disconnected)]
        [Visualization.HelpID(50360385)]
        [System.ComponentModel.Browsable(true)]
        public override bool StartUnplugged
        {
            // Returns the inherited value without change. The attributes above are the only thing
            // this override adds to the inherited property.
            get
            {
                return base.StartUnplugged;
            }
            // Forwards the value to the base with no configuration check. That check applies only
            // to writes made through the interface member.
            set
            {
                base.StartUnplugged = value;
            }
        }
    }
}
