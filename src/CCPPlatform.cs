using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.MessageHandler;
using torneTec.Common.VariableFramework.IFDataAccess.ConsumerInterfaces;
using torneTec.Common.VariableFramework.IFDataAccess.Implementation;
using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;
using torneTec.Common.VariableFramework.RasterService.Messages;
using torneTec.Common.VariableFramework.RasterService.Provider.Ccp;
using torneTec.Common.VariableFramework.RasterService.Provider.HardwarePolling;
using torneTec.Common.VariableFramework.RasterService.Provider.OnChange;
using torneTec.Common.VariableFramework.VariableDescriptionModel;
using torneTec.ControlDesk;
using torneTec.ControlDesk.Devices.VariableDescription;
using torneTec.ControlDesk.ReentrancyLib.Sync;
using torneTec.ControlDesk.VariablesManagement.Interfaces;
using torneTec.ControlDeskSequenceController.Interfaces;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.CAN;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Common.Inheritance;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.Controls.InterfaceSelectionDialog.Interfaces;
using torneTec.PlatformObjects.Controls.InterfaceSelectionWizardPage;
using torneTec.PlatformObjects.UITypeEditors;
using torneTec.PlatformObjects.XCP;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using COMException = System.Runtime.InteropServices.COMException;
using MessageSeverity = torneTec.Common.MessageHandler.Severity;
using RasterMessageSeverity = torneTec.Common.VariableFramework.RasterService.Messages.Severity;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// Implementation of the <see cref="IPmCCPPlatform"/> interface.
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IPmCCPPlatform))]
    [WizardPages(SupportedPages.Connect)]
    [Guid("F69C4B6E-D4F8-46F6-9C9D-864A168F9A4C")]
    [Configure(false)]
    public class CCPPlatform : InheritanceDeviceExtensionBase, IPmCCPPlatform, IPlatformCalibration, IPlatformMeasurement, INotifyPropertyChanged, IConnectionEvents, ICalibrationEvents, IMeasurementEvents, IConnectionDeviceEvents, ICalibrationDeviceEvents, IMeasurementDeviceEvents, ISupportingCleanUpOnDeleteVariableDescription
    {
        #region Development Properties
        /// <summary>
        /// Returned by IPAddressPropertyName as the name of the device property that holds the
        /// inherited search attribute IP addresses.
        /// </summary>
        private const string DevPropSearchAttributesIpAddressesInherited = "CANInterface_SearchAttributes_IpAddresses_Inherited";
        #endregion

        #region  Fields

        private CCPSettings ccpSettings;

        private CCPResourceProtectionStates ccpResourceProtectStates;

        private CCPSessionStates ccpSessionStates;

        private CCPGeneralSettings generalSettings;

        private CCPResources resources;

        private PmCANInterfaceSelection canInterface;

        private PmCANSettings canSettings;

        private PmMemorySegments memorySegments;

        #endregion

        #region  Constructors

        /// <summary>
        /// All sub-objects are created once with this platform as their owner and kept for the
        /// object's lifetime. The property grid and automation getters therefore hand out the same
        /// instances.
        /// </summary>
        public CCPPlatform()
        {
            ccpSettings = new CCPSettings(this);
            ccpResourceProtectStates = new CCPResourceProtectionStates(this);
            ccpSessionStates = new CCPSessionStates(this);
            generalSettings = new CCPGeneralSettings(this);
            resources = new CCPResources(this);
            canInterface = new PmCANInterfaceSelection(this);
            canSettings = new PmCANSettings(this);
            memorySegments = new PmMemorySegments(this);
        }

        #endregion
        #region IPmCCPPlatform Members

        object IPmCCPPlatform.ActiveVariableDescription
        {
            get
            {
                // The lambda reads the explicit member again through the interface cast, so the
                // marshalled read takes the AutomationFlag branch on the STA thread. The other
                // explicit getters below follow the same two-pass pattern.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<object> call = new STAInvoker.STACallWrapper<object>(() => ((IPmCCPPlatform)this).ActiveVariableDescription);
                    return m_STAInvoker.Call(call);
                }
                // The flag lives only for the using block. Code that checks IsAutomated, such as
                // SlaveIdentification, sees the automation context only while this read is
                // running.
                using (new AutomationFlag(true))
                {
                    return ActiveVariableDescription;
                }
            }
        }

        IPmCANSettings IPmCCPPlatform.CANSettings
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmCANSettings> call = new STAInvoker.STACallWrapper<IPmCANSettings>(() => ((IPmCCPPlatform)this).CANSettings);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return CANSettings;
                }
            }
        }

        IPmCCPSettings IPmCCPPlatform.CCPSettings
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmCCPSettings> call = new STAInvoker.STACallWrapper<IPmCCPSettings>(() => ((IPmCCPPlatform)this).CCPSettings);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return CCPSettings;
                }
            }
        }

        PlatformCalibrationState IPmCCPPlatform.CalibrationState
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<PlatformCalibrationState> call = new STAInvoker.STACallWrapper<PlatformCalibrationState>(() => ((IPmCCPPlatform)this).CalibrationState);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return CalibrationState;
                }
            }
        }

        /// <summary>
        /// Capabilities, ConnectionState, InheritanceSettings, IsAssignable, Name, PlugState,
        /// ProposedCalibrationState and Type are read straight from the base class, because this
        /// class does not redeclare them.
        /// </summary>
        torneTec.PlatformManagement.Automation.Capabilities IPmCCPPlatform.Capabilities
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.Capabilities> call = new STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.Capabilities>(() => ((IPmCCPPlatform)this).Capabilities);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return base.Capabilities;
                }
            }
        }

        torneTec.PlatformManagement.Automation.ConnectionState IPmCCPPlatform.ConnectionState
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.ConnectionState> call = new STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.ConnectionState>(() => ((IPmCCPPlatform)this).ConnectionState);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return base.ConnectionState;
                }
            }
        }

        string IPmCCPPlatform.DisplayName
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> call = new STAInvoker.STACallWrapper<string>(() => ((IPmCCPPlatform)this).DisplayName);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return DisplayName;
                }
            }
        }

        string IPmCCPPlatform.ECUImageFullPath
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> call = new STAInvoker.STACallWrapper<string>(() => ((IPmCCPPlatform)this).ECUImageFullPath);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return ECUImageFullPath;
                }
            }
        }

        string IPmCCPPlatform.EPK_A2L
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> call = new STAInvoker.STACallWrapper<string>(() => ((IPmCCPPlatform)this).EPK_A2L);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return EPK_A2L;
                }
            }
        }

        string IPmCCPPlatform.EPK_ECU
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> call = new STAInvoker.STACallWrapper<string>(() => ((IPmCCPPlatform)this).EPK_ECU);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return EPK_ECU;
                }
            }
        }

        string IPmCCPPlatform.EPK_Image
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> call = new STAInvoker.STACallWrapper<string>(() => ((IPmCCPPlatform)this).EPK_Image);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return EPK_Image;
                }
            }
        }

        IPmCCPGeneralSettings IPmCCPPlatform.GeneralSettings
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmCCPGeneralSettings> call = new STAInvoker.STACallWrapper<IPmCCPGeneralSettings>(() => ((IPmCCPPlatform)this).GeneralSettings);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return GeneralSettings;
                }
            }
        }

        IPmInheritanceSettings IPmCCPPlatform.InheritanceSettings
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmInheritanceSettings> call = new STAInvoker.STACallWrapper<IPmInheritanceSettings>(() => ((IPmCCPPlatform)this).InheritanceSettings);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return base.InheritanceSettings;
                }
            }
        }

        IPmCANInterfaceSelection IPmCCPPlatform.InterfaceSelection
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmCANInterfaceSelection> call = new STAInvoker.STACallWrapper<IPmCANInterfaceSelection>(() => ((IPmCCPPlatform)this).InterfaceSelection);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return InterfaceSelection;
                }
            }
        }

        bool IPmCCPPlatform.IsAssignable
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<bool> call = new STAInvoker.STACallWrapper<bool>(() => ((IPmCCPPlatform)this).IsAssignable);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return base.IsAssignable;
                }
            }
        }

        torneTec.PlatformManagement.Automation.MeasurementState IPmCCPPlatform.MeasurementState
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.MeasurementState> call = new STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.MeasurementState>(() => ((IPmCCPPlatform)this).MeasurementState);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return MeasurementState;
                }
            }
        }

        IPmMemorySegments IPmCCPPlatform.MemorySegments
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmMemorySegments> call = new STAInvoker.STACallWrapper<IPmMemorySegments>(() => ((IPmCCPPlatform)this).MemorySegments);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return MemorySegments;
                }
            }
        }

        string IPmCCPPlatform.Name
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> call = new STAInvoker.STACallWrapper<string>(() => ((IPmCCPPlatform)this).Name);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return base.Name;
                }
            }
        }

        torneTec.PlatformManagement.Automation.PageConcept IPmCCPPlatform.PageConcept
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.PageConcept> call = new STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.PageConcept>(() => ((IPmCCPPlatform)this).PageConcept);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return PageConcept;
                }
            }
        }

        torneTec.PlatformManagement.Automation.PlugState IPmCCPPlatform.PlugState
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.PlugState> call = new STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.PlugState>(() => ((IPmCCPPlatform)this).PlugState);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return base.PlugState;
                }
            }
        }

        PlatformProposedCalibrationState IPmCCPPlatform.ProposedCalibrationState
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<PlatformProposedCalibrationState> call = new STAInvoker.STACallWrapper<PlatformProposedCalibrationState>(() => ((IPmCCPPlatform)this).ProposedCalibrationState);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return base.ProposedCalibrationState;
                }
            }
        }

        IPmCCPResourceProtectionStates IPmCCPPlatform.ResourceProtectionStates
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmCCPResourceProtectionStates> call = new STAInvoker.STACallWrapper<IPmCCPResourceProtectionStates>(() => ((IPmCCPPlatform)this).ResourceProtectionStates);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return ResourceProtectionStates;
                }
            }
        }

        IPmCCPResources IPmCCPPlatform.Resources
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmCCPResources> call = new STAInvoker.STACallWrapper<IPmCCPResources>(() => ((IPmCCPPlatform)this).Resources);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return Resources;
                }
            }
        }

        IPmCCPSessionStates IPmCCPPlatform.SessionStates
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<IPmCCPSessionStates> call = new STAInvoker.STACallWrapper<IPmCCPSessionStates>(() => ((IPmCCPPlatform)this).SessionStates);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return SessionStates;
                }
            }
        }

        string IPmCCPPlatform.SlaveIdentification
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> call = new STAInvoker.STACallWrapper<string>(() => ((IPmCCPPlatform)this).SlaveIdentification);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return SlaveIdentification;
                }
            }
        }

        PlatformType IPmCCPPlatform.Type
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<PlatformType> call = new STAInvoker.STACallWrapper<PlatformType>(() => ((IPmCCPPlatform)this).Type);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return base.Type;
                }
            }
        }

        string IPmCCPPlatform.UniqueName
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<string> call = new STAInvoker.STACallWrapper<string>(() => ((IPmCCPPlatform)this).UniqueName);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return UniqueName;
                }
            }
        }

        object IPmCCPPlatform.VariableDescriptions
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<object> call = new STAInvoker.STACallWrapper<object>(() => ((IPmCCPPlatform)this).VariableDescriptions);
                    return m_STAInvoker.Call(call);
                }
                using (new AutomationFlag(true))
                {
                    return VariableDescriptions;
                }
            }
        }

        /// <summary>
        /// Every explicit IPmCCPPlatform member goes through this invoker. Called off the STA
        /// thread, a member wraps a call to itself and hands it over. On the STA thread
        /// InvokeRequired is false, so the second pass reaches the direct branch. The
        /// AutomationFlag is therefore always created on the STA thread, never on the caller's
        /// thread.
        /// </summary>
        STAInvoker m_STAInvoker = new STAInvoker();

        /// <summary>
        /// The explicit members from here through StopOnlineCalibration use the same two-pass
        /// marshalling as the getters above. Only those routed through StaInvokerDecoration also
        /// take the reentrancy lock.
        /// </summary>
        void IPmCCPPlatform.ActivateDataPageFreezing()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid call = new STAInvoker.STACallWrapperVoid(((IPmCCPPlatform)this).ActivateDataPageFreezing);
                m_STAInvoker.Call(call);
                return;
            }
            using (new AutomationFlag(true))
            {
                ActivateDataPageFreezing();
            }
        }

        bool IPmCCPPlatform.CanStartMeasurement()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool> call = new STAInvoker.STACallWrapper<bool>(((IPmCCPPlatform)this).CanStartMeasurement);
                return m_STAInvoker.Call(call);
            }
            using (new AutomationFlag(true))
            {
                return CanStartMeasurement();
            }
        }

        bool IPmCCPPlatform.CanStartOnlineCalibration()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool> call = new STAInvoker.STACallWrapper<bool>(((IPmCCPPlatform)this).CanStartOnlineCalibration);
                return m_STAInvoker.Call(call);
            }
            using (new AutomationFlag(true))
            {
                return CanStartOnlineCalibration();
            }
        }

        bool IPmCCPPlatform.CanStopMeasurement()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool> call = new STAInvoker.STACallWrapper<bool>(((IPmCCPPlatform)this).CanStopMeasurement);
                return m_STAInvoker.Call(call);
            }
            using (new AutomationFlag(true))
            {
                return CanStopMeasurement();
            }
        }

        bool IPmCCPPlatform.CanStopOnlineCalibration()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapper<bool> call = new STAInvoker.STACallWrapper<bool>(((IPmCCPPlatform)this).CanStopOnlineCalibration);
                return m_STAInvoker.Call(call);
            }
            using (new AutomationFlag(true))
            {
                return CanStopOnlineCalibration();
            }
        }

        void IPmCCPPlatform.Connect()
        {
            // The wrapper targets the explicit interface member rather than the public Connect. On
            // the STA thread it therefore re-enters this method and runs under an AutomationFlag.
            // Pointing it at Connect directly would skip the flag.
            void Action()
            {
                STAInvoker.STACallWrapperVoid call = new STAInvoker.STACallWrapperVoid(((IPmCCPPlatform)this).Connect);
                m_STAInvoker.Call(call);
            }

            if (m_STAInvoker.InvokeRequired)
            {
                StaInvokerDecoration(Action);
                return;
            }
            using (new AutomationFlag(true))
            {
                Connect();
            }
        }

        void IPmCCPPlatform.Disconnect()
        {
            void Action()
            {
                STAInvoker.STACallWrapperVoid call = new STAInvoker.STACallWrapperVoid(((IPmCCPPlatform)this).Disconnect);
                m_STAInvoker.Call(call);
            }

            if (m_STAInvoker.InvokeRequired)
            {
                StaInvokerDecoration(Action);
                return;
            }
            using (new AutomationFlag(true))
            {
                Disconnect();
            }
        }

        void IPmCCPPlatform.PrepareECUForQuickStart()
        {
            if (m_STAInvoker.InvokeRequired)
            {
                STAInvoker.STACallWrapperVoid call = new STAInvoker.STACallWrapperVoid(((IPmCCPPlatform)this).PrepareECUForQuickStart);
                m_STAInvoker.Call(call);
                return;
            }
            using (new AutomationFlag(true))
            {
                PrepareECUForQuickStart();
            }
        }

        void IPmCCPPlatform.StartMeasurement()
        {
            void Action()
            {
                STAInvoker.STACallWrapperVoid call = new STAInvoker.STACallWrapperVoid(((IPmCCPPlatform)this).StartMeasurement);
                m_STAInvoker.Call(call);
            }

            if (m_STAInvoker.InvokeRequired)
            {
                StaInvokerDecoration(Action);
                return;
            }
            using (new AutomationFlag(true))
            {
                StartMeasurement();
            }
        }

        void IPmCCPPlatform.StartOnlineCalibration()
        {
            void Action()
            {
                STAInvoker.STACallWrapperVoid call = new STAInvoker.STACallWrapperVoid(((IPmCCPPlatform)this).StartOnlineCalibration);
                m_STAInvoker.Call(call);
            }

            if (m_STAInvoker.InvokeRequired)
            {
                StaInvokerDecoration(Action);
                return;
            }
            using (new AutomationFlag(true))
            {
                StartOnlineCalibration();
            }
        }

        void IPmCCPPlatform.StopMeasurement()
        {
            void Action()
            {
                STAInvoker.STACallWrapperVoid call = new STAInvoker.STACallWrapperVoid(((IPmCCPPlatform)this).StopMeasurement);
                m_STAInvoker.Call(call);
            }

            if (m_STAInvoker.InvokeRequired)
            {
                StaInvokerDecoration(Action);
                return;
            }
            using (new AutomationFlag(true))
            {
                StopMeasurement();
            }
        }

        void IPmCCPPlatform.StopOnlineCalibration()
        {
            void Action()
            {
                STAInvoker.STACallWrapperVoid call = new STAInvoker.STACallWrapperVoid(((IPmCCPPlatform)this).StopOnlineCalibration);
                m_STAInvoker.Call(call);
            }

            if (m_STAInvoker.InvokeRequired)
            {
                StaInvokerDecoration(Action);
                return;
            }
            using (new AutomationFlag(true))
            {
                StopOnlineCalibration();
            }
        }

        /// <summary>
        /// Only Connect, Disconnect, StartMeasurement, StopMeasurement, StartOnlineCalibration and
        /// StopOnlineCalibration pass through here. They take the tool automation reentrancy lock
        /// on the calling thread and hold it around the marshalled call. Property reads, the Can...
        /// queries, ActivateDataPageFreezing and PrepareECUForQuickStart are marshalled without
        /// this lock.
        /// </summary>
        private void StaInvokerDecoration(Action action)
        {
            using (ReentrancyLock.GetToolautomationLock())
            {
                action();
            }
        }
        #endregion

        /// <summary>
        /// The ECU image file extensions accepted by this platform are the shared
        /// EcuImageExtensions list.
        /// </summary>
        protected override string[] GetSupportedExtensions()
        {
            return EcuImageExtensions.Extensions;
        }

        /// <summary>
        /// Releases the resources.
        /// </summary>
        /// <param name="disposing">Indicates whether the call comes from the Dispose or Finalize method.</param>
        protected override void Dispose(bool disposing)
        {
            // ccpSettings is the only sub-object this class disposes, and it is released before
            // the base class runs its own cleanup.
            if (disposing)
            {
                ccpSettings.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The base class receives the device property name for inherited IP addresses from this
        /// override.
        /// </summary>
        public override string IPAddressPropertyName
        {
            get
            {
                return DevPropSearchAttributesIpAddressesInherited;
            }
        }

        /// <summary>
        /// Turns a failed boolean device call into an ArgumentException that has no message.
        /// Callers see the same exception type whatever property or call failed.
        /// </summary>
        internal void EvalBool(bool ok)
        {
            if (!ok)
            {
                throw new ArgumentException();
            }
        }

        #region internals

        /// <summary>
        /// The localizable attributes use this namespace and the assembly name below to find their
        /// resource strings. Renaming either changes which strings the grid shows.
        /// </summary>
        internal const String ResourcesNamespace = "torneTec.PlatformObjects.Properties.Resources";

        internal const String ResourcesAssembly = "torneTec.Platform.CCPDeviceExtension";

        internal const String CategoryCcpSettings = "Cat_CCPSettings";

        internal const String CategoryGeneral = "Cat_General";
        internal const String CategoryXcpEcuInformation = "Cat_XCP_ECUInformation";

        /// <summary>
        /// Category sort values for the property grid: ECU information is 31000, interface
        /// selection 30000, CAN settings 26000 as a literal on CANSettings, and CCP settings 25000.
        /// General settings is -1000 and the common category 99000 on MemorySegments.
        /// </summary>
        public const int sortOrderEcuInformation = 31000;

        public const int sortOrderInterfaceSelection = 30000;

        /// <summary>
        /// Specifies the ID for the category <see cref="CategoryCcpSettings"/>. Used for sorting.
        /// </summary>
        public const int sortOrderCCPSettings = 25000;

        public const int sortOrderGeneralSettings = -1000;

        /// <summary>
        /// Obtains the GUID for this class.
        /// </summary>
        /// <returns></returns>
        protected override Guid GetDeviceGuid()
        {
            return new Guid("E3E30FD1-D4EA-4F39-A3E4-527414DCD26D");
        }

        [Browsable(false)]
        public override PfmPlatformType ProvidedPlatformType
        {
            get
            {
                return PfmPlatformType.pfmPlatformTypeCCP;
            }
        }

        protected override int GetSubModuleNumber()
        {
            // The base class receives 20 as this extension's submodule number.
            return 20;
        }

        public void ActivateDataPageFreezing()
        {
            // ExecuteCommand takes its four arguments by reference as object, so they are boxed
            // into an array and passed element by element. The command ID is passed both as the
            // command and as the first argument, and the remaining arguments are zero. Values
            // written back into the array are not read afterwards.
            var args = new object[] { 44510, 0, 0, 0 };
            int returnCode = Device.ExecuteCommand(44510, ref args[0], ref args[1], ref args[2], ref args[3]);
            // The return code of the device command goes to HandleStack, and
            // ActivateDataPageFreezing itself returns nothing.
            HandleStack(returnCode);
        }

        /// <summary>
        /// Returns the <see cref="ICCPSettings"/> sub-object of the <see cref="CCPPlatform"/> object.
        /// </summary>
        /// <exception cref="COMException">PLATFORM_E_NOT_INITIALIZED: The <see cref="CCPPlatform"/> object is not initiated.</exception>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [LocalizableCategory(CategoryCcpSettings, ResourcesNamespace, ResourcesAssembly, sortOrderCCPSettings)]
        [HelpID(50364444)]
        public CCPSettings CCPSettings
        {
            get
            {
                return ccpSettings;
            }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [LocalizableCategory(CategoryGeneral, ResourcesNamespace, ResourcesAssembly, sortOrderGeneralSettings)]
        [ExpandableStyle(ExpandableStyle.Show)]
        [HelpID(50364445)]
        public CCPGeneralSettings GeneralSettings
        {
            get
            {
                return generalSettings;
            }
        }

        /// <summary>
        /// Only sets the flag on CCPSettings, and nothing is sent to the device here.
        /// </summary>
        public void PrepareECUForQuickStart()
        {
            this.CCPSettings.PrepareQuickStart = true;
        }

        /// <summary>
        /// Returns the <see cref="ICCPResourceProtectionStates"/> sub-object of the <see cref="CCPPlatform"/> object.
        /// </summary>
        /// <exception cref="COMException">PLATFORM_E_NOT_INITIALIZED: The <see cref="CCPPlatform"/> object is not initiated.</exception>
        [LocalizableCategory(CategoryXcpEcuInformation, "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase", sortOrderEcuInformation)]
        [LocalizableDisplayName("XCP_PLATFORM_RSRCPROTECT_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_RSRCPROTECT_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [HelpID(50360371)]
        [SortOrder(30)]
        [OwnerDrawCell(typeof(OwnerDrawGlyphLedCell))]
        public CCPResourceProtectionStates ResourceProtectionStates
        {
            get
            {
                return ccpResourceProtectStates;
            }
        }

        /// <summary>
        /// Returns the <see cref="ICCPSessionStates"/> sub-object of the <see cref="CCPPlatform"/> object.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        [LocalizableCategory(CategoryXcpEcuInformation, "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase", sortOrderEcuInformation)]
        [LocalizableDisplayName("XCP_PLATFORM_ECUSTATE_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [LocalizableDescription("XCP_PLATFORM_ECUSTATE_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [HelpID(50360372)]
        [SortOrder(10)]
        [OwnerDrawCell(typeof(OwnerDrawGlyphLedCell))]
        public CCPSessionStates SessionStates
        {
            get
            {
                return ccpSessionStates;
            }
        }

        /// <summary>
        /// Returns the <see cref="IPmCCPResources"/> sub-object of the <see cref="CCPPlatform"/> object.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        [LocalizableCategory(CategoryXcpEcuInformation, "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase", sortOrderEcuInformation)]
        [LocalizableDisplayName("RESOURCES_name", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [LocalizableDescription("RESOURCES_descr", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [HelpID(50360373)]
        [SortOrder(50)]
        [OwnerDrawCell(typeof(OwnerDrawGlyphLedCell))]
        public CCPResources Resources
        {
            get
            {
                return resources;
            }
        }

        /// <summary>
        /// Returns the <see cref="String"/> sub-object of the slave station that will be used for connection.
        /// </summary>
        /// <exception cref="COMException">PLATFORM_E_NOT_INITIALIZED: The <see cref="CCPPlatform"/> object is not initiated.</exception>
        [LocalizableCategory(CategoryXcpEcuInformation, "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase", sortOrderEcuInformation)]
        [LocalizableDisplayName("SLAVE_ID_name", ResourcesNamespace, ResourcesAssembly)]
        [LocalizableDescription("SLAVE_ID_descr", ResourcesNamespace, ResourcesAssembly)]
        [HelpID(50360324)]
        [SortOrder(150)]
        public String SlaveIdentification
        {
            get
            {
                object val;
                // A false result from the device property lookup becomes an ArgumentException
                // through EvalBool, before val is inspected.
                bool result = GetDevicePropertyValue("ECUID", out val);
                EvalBool(result);

                // The device reports the default placeholder text when no ECU ID is known.
                // Automation callers get a COMException in that case. The property grid and other
                // non-automated readers get the placeholder string itself.
                if ((val as string).Equals(CommonResources.IDS_DEFAULT_VALUE) && IsAutomated)
                {
                    throw new COMException(CommonResources.IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE);
                }
                return val as string;
            }
        }

        /// <summary>
        /// Every automation read refreshes the available channels and the current selection first.
        /// CANInterfaceSelectionForPropertyGrid returns the same object without that refresh.
        /// </summary>
        [Browsable(false)]
        public PmCANInterfaceSelection InterfaceSelection
        {
            get
            {
                // The refresh is called with null.
                canInterface.UpdateAvailableChannelsAndCurrentSelection(null);
                return canInterface;
            }
        }

        [Browsable(false)]
        public bool InterfaceSearchAttributesEnabled => ConnectionState == torneTec.PlatformManagement.Automation.ConnectionState.dsPMConnectionStateConnected &&
                                                        (!InheritanceSettings.InheritanceEnabled ||
                                                          (InheritanceSettings.InheritanceEnabled && !InheritanceSettings.IPAddressEnabled));

        [LocalizableCategory("Category_CANInterfaceSelection_DisplayString", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase", sortOrderInterfaceSelection)]
        [LocalizableDisplayName("Property_CANInterfaceSelection_SearchAttributes_DisplayString", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
        [LocalizableDescription("Property_CANInterfaceSelection_SearchAttributes_Description", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
        [DependencyInvokeBinding("InterfaceSearchAttributesEnabled", true)]
        [ExpandableStyle(ExpandableStyle.Collapse)]
        [SortOrder(2)]
        [HelpID(50491875)]
        public PmCANInterfaceSearchAttributes InterfaceSearchAttributes =>
            canInterface.InterfaceSearchAttributes;

        [LocalizableCategory("Category_CANInterfaceSelection_DisplayString", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase", sortOrderInterfaceSelection)]
        [LocalizableDisplayName("Property_CANInterfaceSelection_DisplayString", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
        [LocalizableDescription("Property_CANInterfaceSelection_Description", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
        [HelpID(50360374)]
        [Editor(typeof(InterfaceSelectionUITypeEditor), typeof(UITypeEditor))]
        [DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.dsPMConnectionStateConnected)]
        [SortOrder(1)]
        public PmCANInterfaceSelection CANInterfaceSelectionForPropertyGrid =>
            canInterface;

        [LocalizableCategory("Category_CANSettings_DisplayString", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase", 26000)]
        [LocalizableDisplayName("Property_CANSettings_DisplayString", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
        [LocalizableDescription("Property_CANSettings_Description", "torneTec.PlatformObjects.CAN.Resources.CanResources", "torneTec.PlatformBase")]
        [Editor(typeof(DSCANSettingsBitTimingParametersTypeEditor), typeof(UITypeEditor))]
        [DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.dsPMConnectionStateConnected)]
        [HelpID(50360326)]
        public PmCANSettings CANSettings
        {
            get
            {
                return canSettings;
            }
        }

        /// <summary>
        /// Batch notifications are acknowledged with 0 and not forwarded. Only
        /// OnSingleDevicePropertyChanged updates ccpSettings or raises PropertyChanged.
        /// </summary>
        public override int OnMultipleDevicePropertiesChanged(ref string[] propertyNames)
        {
            return 0;
        }

        /// <summary>
        /// A change of S_StatusVal raises PropertyChanged for all three ECU information
        /// sub-objects, because one status value backs all of them. The event names must match the
        /// property names SessionStates, ResourceProtectionStates and Resources, or the grid will
        /// not refresh them.
        /// </summary>
        public override int OnSingleDevicePropertyChanged(string propertyName)
        {
            if (propertyName.Equals("S_StatusVal") && PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("SessionStates"));
                PropertyChanged(this, new PropertyChangedEventArgs("ResourceProtectionStates"));
                PropertyChanged(this, new PropertyChangedEventArgs("Resources"));
            }
            // Every single-property change, including S_StatusVal, is also forwarded to
            // ccpSettings, and its result is the return value.
            return ccpSettings.UpdateProperty(propertyName);
        }
        #endregion
        #region Overridden Automation Properties. Public and internal types have to be distinguished

        /// <summary>
        /// The overrides in this region only add Browsable(true) to base class properties so they
        /// appear in the property grid. Each getter returns the base value unchanged.
        /// </summary>
        [Browsable(true)]
        public override String ActiveVariableDescriptionInternal
        {
            get { return base.ActiveVariableDescriptionInternal; }
        }

        [Browsable(true)]
        public override String EPK_A2L
        {
            get { return base.EPK_A2L; }
        }

        [Browsable(true)]
        public override String EPK_ECU
        {
            get { return base.EPK_ECU; }
        }

        [Browsable(true)]
        public override String EPK_Image
        {
            get { return base.EPK_Image; }
        }

        [Browsable(true)]
        public override torneTec.PlatformManagement.Automation.PageConcept PageConcept
        {
            get { return base.PageConcept; }
        }

        [Browsable(true)]
        public override String TypeInternal
        {
            get { return base.TypeInternal; }
        }

        [Browsable(true)]
        public override String ECUImageFullPath
        {
            get { return base.ECUImageFullPath; }
        }
        #endregion

        /// <summary>
        /// For the connect wizard, the CAN interface selection page is placed in front of the pages
        /// from the base class. For the settings wizard, only command 41051 yields a page, the
        /// memory segments control. Every other purpose is left entirely to the base class.
        /// </summary>
        public override Object[] ProvideWizardPages(WizardPurpose purpose, Int32 commandID)
        {
            Object[] Pages = null;
            switch (purpose)
            {
                case WizardPurpose.ConnectWizard:
                    {
                        object[] pagesInherited = base.ProvideWizardPages(purpose, commandID);
                        // The array is one longer than the inherited pages, and those pages are
                        // shifted by one index. For example, two base pages give three entries:
                        // index 0 is the interface page, and indices 1 and 2 hold base pages 0 and
                        // 1.
                        Pages = new Object[pagesInherited.Length + 1];
                        Pages[0] = new InterfaceSelectionWizardPage((IInterfaceSelectionDialogData)canInterface);
                        for (int i = 1; i < Pages.Length; ++i)
                            Pages[i] = pagesInherited[i - 1];
                        break;
                    }
                case WizardPurpose.SettingsWizard:
                    {
                        // Any other settings command ID leaves Pages null, and null is returned.
                        if (commandID == 41051)
                        {
                            MemorySegmentsControl ctrl = new MemorySegmentsControl();
                            // Reading MemorySegments rebuilds the segment collection, so the
                            // control starts from the current device state.
                            ctrl.InitData(MemorySegments);
                            Pages = new Object[1];
                            Pages[0] = ctrl;
                        }
                        break;
                    }
                default:
                    return base.ProvideWizardPages(purpose, commandID);
            }
            return Pages;
        }

        [Browsable(true)]
        [Editor(typeof(MemorySegmentsTypeEditor), typeof(UITypeEditor))]
        [LocalizableCategory("IDS_CATEGORY_COMMON", "torneTec.PlatformObjects.Common.Resources.CommonResources", "torneTec.PlatformBase", 99000)]
        [LocalizableDisplayName("IDS_DISPLAY_NAME_MEMSEG", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [LocalizableDescription("IDS_DESCRIPTION_MEMSEG", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
        [SortOrder(99100)]
        [HelpID(50360361)]
        [DependencyInvokeBinding("CalibrationState", torneTec.PlatformManagement.Automation.PlatformCalibrationState.PLATFORM_CALIBRATION_INACTIVE)]
        public PmMemorySegments MemorySegments
        {
            // Each read rebuilds the memory segment collection before returning it. That includes
            // reads through the automation interface and through the settings wizard.
            get
            {
                memorySegments.UpdateMemorySegmentsCollection();
                return memorySegments;
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public override event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region IConnectionEvents Members

        /// <summary>
        /// Occurs when the Platform Manager has established the connection to the platform.  Because the Platform Manager
        /// notifies the observer using an arbitrary thread, we suggest that the observer
        /// incorporates the synchronization objects to ensure the further programming code
        /// to be executed in the corresponding thread.
        /// </summary>
        public event EventHandler<EventArgs> PlatformConnected;

        /// <summary>
        /// Occurs when the Platform Manager has completed disconnecting from the platform.  Because the Platform Manager
        /// notifies the observer using an arbitrary thread, we suggest that the observer
        /// incorporates the synchronization objects to ensure the further programming code
        /// to be executed in the corresponding thread.
        /// </summary>
        public event EventHandler<EventArgs> PlatformDisconnected;

        /// <summary>
        /// Occurs when the electrical connection to the platform has been established.  Because the Platform Manager
        /// notifies the observer using an arbitrary thread, we suggest that the observer
        /// incorporates the synchronization objects to ensure the further programming code
        /// to be executed in the corresponding thread.
        /// </summary>
        public event EventHandler<EventArgs> PlatformPlugged;

        /// <summary>
        /// Occurs when the electrical connection to the platform has been disconnected.  Because the Platform Manager
        /// notifies the observer using an arbitrary thread, we suggest that the observer
        /// incorporates the synchronization objects to ensure the further programming code
        /// to be executed in the corresponding thread.
        /// </summary>
        public event EventHandler<EventArgs> PlatformUnplugged;
        #endregion
        #region ICalibrationEvents Members

        /// <summary>
        /// Occurs when the online calibration has been started.  Because the Platform Manager
        /// notifies the observer using an arbitrary thread, we suggest that the observer
        /// incorporates the synchronization objects to ensure the further programming code
        /// to be executed in the corresponding thread.
        /// </summary>
        public event EventHandler<EventArgs> PlatformOnlineCalibrationStarted;

        /// <summary>
        /// Occurs when the Platform Manager has begun starting the online calibration.  Because the Platform Manager
        /// notifies the observer using an arbitrary thread, we suggest that the observer
        /// incorporates the synchronization objects to ensure the further programming code
        /// to be executed in the corresponding thread.
        /// </summary>
        public event EventHandler<EventArgs> PlatformOnlineCalibrationStarting;

        /// <summary>
        /// Occurs when the Platform Manager has failed starting the online calibration.  Because the Platform Manager
        /// notifies the observer using an arbitrary thread, we suggest that the observer
        /// incorporates the synchronization objects to ensure the further programming code
        /// to be executed in the corresponding thread.
        /// </summary>
        public event EventHandler<EventArgs> PlatformOnlineCalibrationStartingFailed;

        /// <summary>
        /// Occurs when the online calibration has been stopped.  Because the Platform Manager
        /// notifies the observer using an arbitrary thread, we suggest that the observer
        /// incorporates the synchronization objects to ensure the further programming code
        /// to be executed in the corresponding thread.
        /// </summary>
        public event EventHandler<EventArgs> PlatformOnlineCalibrationStopped;
        #endregion
        #region IMeasurementEvents Members

        /// <summary>
        /// Occurs when there are data lost during the measurement.  Because the Platform Manager
        /// notifies the observer using an arbitrary thread, we suggest that the observer
        /// incorporates the synchronization objects to ensure the further programming code
        /// to be executed in the corresponding thread.
        /// </summary>
        public event EventHandler<EventArgs> PlatformMeasurementDataLost;

        /// <summary>
        /// Occurs when the measurement has been started.  Because the Platform Manager
        /// notifies the observer using an arbitrary thread, we suggest that the observer
        /// incorporates the synchronization objects to ensure the further programming code
        /// to be executed in the corresponding thread.
        /// </summary>
        public event EventHandler<EventArgs> PlatformMeasurementStarted;

        /// <summary>
        /// Occurs when the Platform Manager has begun starting the measurement.  Because the Platform Manager
        /// notifies the observer using an arbitrary thread, we suggest that the observer
        /// incorporates the synchronization objects to ensure the further programming code
        /// to be executed in the corresponding thread.
        /// </summary>
        public event EventHandler<EventArgs> PlatformMeasurementStarting;

        /// <summary>
        /// Occurs when the Platform Manager has failed starting the measurement.  Because the Platform Manager
        /// notifies the observer using an arbitrary thread, we suggest that the observer
        /// incorporates the synchronization objects to ensure the further programming code
        /// to be executed in the corresponding thread.
        /// </summary>
        public event EventHandler<EventArgs> PlatformMeasurementStartingFailed;

        /// <summary>
        /// Occurs when the measurement has been stopped.  Because the Platform Manager
        /// notifies the observer using an arbitrary thread, we suggest that the observer
        /// incorporates the synchronization objects to ensure the further programming code
        /// to be executed in the corresponding thread.
        /// </summary>
        public event EventHandler<EventArgs> PlatformMeasurementStopped;

        /// <summary>
        /// Occurs when there are data lost during the measurement.  The difference between
        /// this event and <see cref="PlatformMeasurementDataLost"/> is that this event gets
        /// the timestamp.  Because the Platform Manager notifies the observer using an arbitrary
        /// thread, we suggest that the observer incorporates the synchronization objects to
        /// ensure the further programming code to be executed in the corresponding thread.
        /// </summary>
        public event torneTec.InterfaceDefinitions.PlatformManagement.MeasurementEventHandler PlatformMeasurementDataLossDetected;
        #endregion

        /// <summary>
        /// Notifies the observer that the Platform Manager has established the connection
        /// to the platform.  Because the Platform Manager notifies the observer using an
        /// arbitrary thread, we suggest that the observer incorporates the synchronization
        /// objects to ensure the further programming code to be executed in the corresponding
        /// thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformConnected()
        {
            // Returns the result of FireEvent for the connected event. The other On...
            // notifications below do the same for their own events.
            return FireEvent(PlatformConnected);
        }


        /// <summary>
        /// Notifies the observer that the Platform Manager has completed disconnecting from
        /// the platform.  Because the Platform Manager notifies the observer using an arbitrary
        /// thread, we suggest that the observer incorporates the synchronization objects
        /// to ensure the further programming code to be executed in the corresponding thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformDisconnected()
        {
            return FireEvent(PlatformDisconnected);
        }


        /// <summary>
        /// Notifies the observer that the electrical connection to the platform has been
        /// established.  Because the Platform Manager notifies the observer using an arbitrary
        /// thread, we suggest that the observer incorporates the synchronization objects
        /// to ensure the further programming code to be executed in the corresponding thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformPlugged()
        {
            return FireEvent(PlatformPlugged);
        }


        /// <summary>
        /// Notifies the observer that the electrical connection to the platform has been
        /// disconnected.  Because the Platform Manager notifies the observer using an arbitrary
        /// thread, we suggest that the observer incorporates the synchronization objects
        /// to ensure the further programming code to be executed in the corresponding thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformUnplugged()
        {
            return FireEvent(PlatformUnplugged);
        }


        /// <summary>
        /// Notifies the observer that the online calibration has been started.  Because
        /// the Platform Manager notifies the observer using an arbitrary thread, we suggest
        /// that the observer incorporates the synchronization objects to ensure the further
        /// programming code to be executed in the corresponding thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformOnlineCalibrationStarted()
        {
            return FireEvent(PlatformOnlineCalibrationStarted);
        }


        /// <summary>
        /// Notifies the observer that the Platform Manager has begun starting the online
        /// calibration.  Because the Platform Manager notifies the observer using an arbitrary
        /// thread, we suggest that the observer incorporates the synchronization objects
        /// to ensure the further programming code to be executed in the corresponding thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformOnlineCalibrationStarting()
        {
            return FireEvent(PlatformOnlineCalibrationStarting);
        }


        /// <summary>
        /// Notifies the observer that the Platform Manager has failed starting the online
        /// calibration.  Because the Platform Manager notifies the observer using an arbitrary
        /// thread, we suggest that the observer incorporates the synchronization objects
        /// to ensure the further programming code to be executed in the corresponding thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformOnlineCalibrationStartingFailed()
        {
            return FireEvent(PlatformOnlineCalibrationStartingFailed);
        }


        /// <summary>
        /// Notifies the observer that the online calibration has been stopped.  Because
        /// the Platform Manager notifies the observer using an arbitrary thread, we suggest
        /// that the observer incorporates the synchronization objects to ensure the further
        /// programming code to be executed in the corresponding thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformOnlineCalibrationStopped()
        {
            return FireEvent(PlatformOnlineCalibrationStopped);
        }


        /// <summary>
        /// Notifies the observer that there are data lost during the measurement.  Because
        /// the Platform Manager notifies the observer using an arbitrary thread, we suggest
        /// that the observer incorporates the synchronization objects to ensure the further
        /// programming code to be executed in the corresponding thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformMeasurementDataLost()
        {
            return FireEvent(PlatformMeasurementDataLost);
        }


        /// <summary>
        /// Notifies the observer that the measurement has been started.  Because the Platform
        /// Manager notifies the observer using an arbitrary thread, we suggest that the
        /// observer incorporates the synchronization objects to ensure the further programming
        /// code to be executed in the corresponding thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformMeasurementStarted()
        {
            return FireEvent(PlatformMeasurementStarted);
        }


        /// <summary>
        /// Notifies the observer that the Platform Manager has begun starting the measurement.
        /// Because the Platform Manager notifies the observer using an arbitrary thread,
        /// we suggest that the observer incorporates the synchronization objects to ensure
        /// the further programming code to be executed in the corresponding thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformMeasurementStarting()
        {
            return FireEvent(PlatformMeasurementStarting);
        }


        /// <summary>
        /// Notifies the observer that the Platform Manager has failed starting the measurement.
        /// Because the Platform Manager notifies the observer using an arbitrary thread,
        /// we suggest that the observer incorporates the synchronization objects to ensure
        /// the further programming code to be executed in the corresponding thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformMeasurementStartingFailed()
        {
            return FireEvent(PlatformMeasurementStartingFailed);
        }


        /// <summary>
        /// Notifies the observer that the measurement has been stopped.  Because the Platform
        /// Manager notifies the observer using an arbitrary thread, we suggest that the
        /// observer incorporates the synchronization objects to ensure the further programming
        /// code to be executed in the corresponding thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformMeasurementStopped()
        {
            return FireEvent(PlatformMeasurementStopped);
        }


        /// <summary>
        /// Notifies the observer that there are data lost during the measurement.  The difference
        /// between this notification and <see cref="OnPlatformMeasurementDataLost"/> is
        /// that this notification gets the timestamp.  Because the Platform Manager notifies
        /// the observer using an arbitrary thread, we suggest that the observer incorporates
        /// the synchronization objects to ensure the further programming code to be executed
        /// in the corresponding thread.
        /// </summary>
        /// <exception cref="COMException">E_FAIL: General error.</exception>
        public int OnPlatformMeasurementBufferOverflowDetected(double timestamp)
        {
            // Each subscriber is called separately with its own MeasurementEventArgs carrying the
            // same timestamp. An exception thrown by one subscriber propagates and skips the
            // subscribers after it. When every subscriber returns normally, the result is 0, and
            // also when there are none.
            if (PlatformMeasurementDataLossDetected != null)
            {
                foreach (Delegate d in PlatformMeasurementDataLossDetected.GetInvocationList())
                {
                    ((torneTec.InterfaceDefinitions.PlatformManagement.MeasurementEventHandler)d)(this, new torneTec.InterfaceDefinitions.PlatformManagement.MeasurementEventArgs(timestamp));
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds the acquisition rasters for one variable description. The legacy description is
        /// first mapped to its modern form, since the CCP provider and the container-based
        /// providers work on the modern model.
        /// </summary>
        protected override IEnumerable<IRasterProvider> GetRasterProvider(IVDVariableDescription legacyVariableDescription)
        {
            var serviceProvider = ServiceProvider;
            var variablesManagement = serviceProvider.GetService<IVariablesManagement>();
            var varDescWrapperConverter = variablesManagement.VarDescWrapperConverter;
            var modernVariableDescription = varDescWrapperConverter.GetModernForLegacy(legacyVariableDescription);

            var varDescContainer = modernVariableDescription.Container;

            IIfDataAccessFactory ifDataAccessFactory = new IfDataAccessFactory();
            var ccpRasterProvider = new CcpRasterProvider(modernVariableDescription, ifDataAccessFactory);

            // Messages raised while the CCP provider built its raster groups are reported to the
            // message handler. This happens on every call, so asking again for the same
            // description reports the same messages again.
            foreach (var groupMessage in ccpRasterProvider.Groups.Messages)
            {
                MessageSeverity severity;
                // Raster service severities are mapped onto message handler severities. Error
                // becomes BaseException and Warning becomes BaseWarn. Any other value, including
                // levels added later, becomes BaseInfo.
                switch (groupMessage.Severity)
                {
                    case RasterMessageSeverity.Error:
                        severity = MessageSeverity.BaseException;
                        break;
                    case RasterMessageSeverity.Warning:
                        severity = MessageSeverity.BaseWarn;
                        break;
                    default:
                        severity = MessageSeverity.BaseInfo;
                        break;
                }
                // Every group message goes out under message code 445, with the provider text as
                // its only parameter. The module numbers are taken from MessageWrapper, not from
                // GetSubModuleNumber.
                var message = new BaseMessage(severity)
                {
                    MainModuleNumber = MessageWrapper.MainModuleNumber,
                    SubModuleNumber = MessageWrapper.SubModuleNumber,
                    MessageCode = 445
                };
                message.AddParameter(groupMessage.Text);
                MessageWrapper.SubmitAndForget(message);
            }

            // Three providers are returned: the CCP rasters, then on-change rasters, then default
            // hardware polling rasters. The last two are built from the same container as the CCP
            // provider.
            return new IRasterProvider[]
            {
                ccpRasterProvider,
                new OnChangeRasterProvider(varDescContainer),
                HardwarePollingRasterProviderFactory.CreateDefaultProvider(varDescContainer)
            };
        }

        /// <summary>
        /// Only containers that carry A2L data are accepted. A description without A2L format data
        /// is not offered to this platform.
        /// </summary>
        public override bool SupportVariableDescription(IVariableDescriptionContainer variableDescriptionContainer)
        {
            return variableDescriptionContainer.FormatSpecificData.A2LData != null;
        }

        /// <summary>
        /// Runs when a variable description is deleted. The device is given null as its description
        /// together with the deletion context.
        /// </summary>
        public void CleanUpOnDeleteVariableDescription(ICSCContextDeleteVariableDescription context)
        {
            ((_Device)PoInternalInterfaces).PutVariableDescription(null, context);
        }
    }
}
