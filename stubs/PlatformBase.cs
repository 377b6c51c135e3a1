// Stand-in for the maker's platform base (DeviceExtensionBase and its inheritance variants) and
// the general settings base. Not the maker's code: it holds the device and the host's services,
// keeps the connection, measurement and calibration state, and notifies the platform the way the
// platform manager would, so that the plug-in runs outside its host program.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using torneTec.Common.Automation;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib;
using torneTec.Common.MessageHandler;
using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;
using torneTec.Common.VariableFramework.VariableDescriptionModel;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Controls;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// The base of every device extension: device, services, state and notifications.
    /// </summary>
    public abstract class DeviceExtensionBase : IDisposable
    {
        /// <summary>The main module number under which platform messages are submitted.</summary>
        public const int PlatformModuleNumber = 12;

        private bool connected;

        private bool measuring;

        private bool calibrating;

        private MessageWrapper messageWrapper;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The host hands over the device and its services; device notifications are forwarded to
        /// OnSingleDevicePropertyChanged from then on.
        /// </summary>
        public void Initialize(_Device device, IServiceProvider serviceProvider)
        {
            Device = device;
            ServiceProvider = serviceProvider;
            Device.PropertyValueChanged += DevicePropertyValueChanged;
        }

        private void DevicePropertyValueChanged(string propertyName)
        {
            OnSingleDevicePropertyChanged(propertyName);
        }

        [Browsable(false)]
        public _Device Device { get; private set; }

        protected IServiceProvider ServiceProvider { get; private set; }

        protected object PoInternalInterfaces
        {
            get { return Device; }
        }

        /// <summary>
        /// Submits messages under the platform module and this extension's sub-module number.
        /// </summary>
        [Browsable(false)]
        public MessageWrapper MessageWrapper
        {
            get
            {
                if (messageWrapper == null)
                {
                    messageWrapper = new MessageWrapper(PlatformModuleNumber, GetSubModuleNumber());
                }
                return messageWrapper;
            }
        }

        [Browsable(false)]
        public bool IsAutomated
        {
            get { return AutomationFlag.IsSet; }
        }

        [Browsable(false)]
        public ConnectionState ConnectionState
        {
            get { return connected ? ConnectionState.dsPMConnectionStateConnected : ConnectionState.Disconnected; }
        }

        [Browsable(false)]
        public MeasurementState MeasurementState
        {
            get { return (MeasurementState)(measuring ? 1 : 0); }
        }

        [Browsable(false)]
        public PlatformCalibrationState CalibrationState
        {
            get { return calibrating ? (PlatformCalibrationState)1 : PlatformCalibrationState.PLATFORM_CALIBRATION_INACTIVE; }
        }

        [Browsable(false)]
        public string Name { get; set; } = "CCP";

        [Browsable(false)]
        public string DisplayName
        {
            get { return Name; }
        }

        [Browsable(false)]
        public string UniqueName
        {
            get { return Name + "_" + GetDeviceGuid().ToString("B"); }
        }

        [Browsable(false)]
        public Capabilities Capabilities { get; }

        [Browsable(false)]
        public bool IsAssignable
        {
            get { return !connected; }
        }

        [Browsable(false)]
        public PlugState PlugState { get; }

        [Browsable(false)]
        public PlatformProposedCalibrationState ProposedCalibrationState { get; }

        [Browsable(false)]
        public PlatformType Type { get; }

        /// <summary>
        /// The variable descriptions the host assigned.
        /// </summary>
        [Browsable(false)]
        public object VariableDescriptions { get; set; }

        /// <summary>
        /// The variable description the host activated.
        /// </summary>
        [Browsable(false)]
        public object ActiveVariableDescription { get; set; }

        [Browsable(false)]
        public virtual string ActiveVariableDescriptionInternal
        {
            get { return ActiveVariableDescription == null ? string.Empty : ActiveVariableDescription.ToString(); }
        }

        [Browsable(false)]
        public virtual string EPK_A2L
        {
            get { return string.Empty; }
        }

        [Browsable(false)]
        public virtual string EPK_ECU
        {
            get { return string.Empty; }
        }

        [Browsable(false)]
        public virtual string EPK_Image
        {
            get { return string.Empty; }
        }

        [Browsable(false)]
        public virtual PageConcept PageConcept
        {
            get { return default(PageConcept); }
        }

        [Browsable(false)]
        public virtual string TypeInternal
        {
            get { return ProvidedPlatformType.ToString(); }
        }

        [Browsable(false)]
        public virtual string ECUImageFullPath
        {
            get { return string.Empty; }
        }

        [Browsable(false)]
        public virtual PfmPlatformType ProvidedPlatformType
        {
            get { return default(PfmPlatformType); }
        }

        protected virtual string[] GetSupportedExtensions()
        {
            return new string[0];
        }

        protected virtual Guid GetDeviceGuid()
        {
            return GetType().GUID;
        }

        protected virtual int GetSubModuleNumber()
        {
            return 0;
        }

        /// <summary>
        /// Reads a device property; false for a name the device does not hold.
        /// </summary>
        public bool GetDevicePropertyValue(string propertyName, out object value)
        {
            return Device.GetPropertyValue(propertyName, out value);
        }

        /// <summary>
        /// Writes a device property; false for a name the device does not hold.
        /// </summary>
        public bool SetDevicePropertyValue(string propertyName, object value)
        {
            return Device.SetPropertyValue(propertyName, value);
        }

        public object GetPropertyValueFromDeviceProperty(string propertyName)
        {
            object value;
            return Device.GetPropertyValue(propertyName, out value) ? value : null;
        }

        public bool SetPropertyValueToDeviceProperties(string propertyName, object value)
        {
            return Device.SetPropertyValue(propertyName, value);
        }

        /// <summary>
        /// Throws unless the platform is disconnected.
        /// </summary>
        public void CheckDeviceStateDisconnected()
        {
            if (connected)
            {
                throw new COMException("The setting can only be changed while the platform is disconnected.");
            }
        }

        public bool CanStartMeasurement()
        {
            return connected && !measuring;
        }

        public bool CanStopMeasurement()
        {
            return measuring;
        }

        public bool CanStartOnlineCalibration()
        {
            return connected && !calibrating;
        }

        public bool CanStopOnlineCalibration()
        {
            return calibrating;
        }

        public void Connect()
        {
            if (connected)
            {
                return;
            }
            HandleStack(Device.Connect());
            connected = true;
            (this as IConnectionDeviceEvents)?.OnPlatformConnected();
        }

        public void Disconnect()
        {
            if (!connected)
            {
                return;
            }
            if (measuring)
            {
                StopMeasurement();
            }
            if (calibrating)
            {
                StopOnlineCalibration();
            }
            HandleStack(Device.Disconnect());
            connected = false;
            (this as IConnectionDeviceEvents)?.OnPlatformDisconnected();
        }

        public void StartMeasurement()
        {
            var events = this as IMeasurementDeviceEvents;
            events?.OnPlatformMeasurementStarting();
            if (!CanStartMeasurement())
            {
                events?.OnPlatformMeasurementStartingFailed();
                throw new COMException("The measurement cannot be started in this state.");
            }
            measuring = true;
            events?.OnPlatformMeasurementStarted();
        }

        public void StopMeasurement()
        {
            if (!CanStopMeasurement())
            {
                throw new COMException("No measurement is running.");
            }
            measuring = false;
            (this as IMeasurementDeviceEvents)?.OnPlatformMeasurementStopped();
        }

        public void StartOnlineCalibration()
        {
            var events = this as ICalibrationDeviceEvents;
            events?.OnPlatformOnlineCalibrationStarting();
            if (!CanStartOnlineCalibration())
            {
                events?.OnPlatformOnlineCalibrationStartingFailed();
                throw new COMException("The online calibration cannot be started in this state.");
            }
            calibrating = true;
            events?.OnPlatformOnlineCalibrationStarted();
        }

        public void StopOnlineCalibration()
        {
            if (!CanStopOnlineCalibration())
            {
                throw new COMException("No online calibration is running.");
            }
            calibrating = false;
            (this as ICalibrationDeviceEvents)?.OnPlatformOnlineCalibrationStopped();
        }

        /// <summary>
        /// Turns a non-zero device return code into an exception.
        /// </summary>
        protected void HandleStack(int result)
        {
            if (result != 0)
            {
                throw new COMException("The device command failed.", result);
            }
        }

        /// <summary>
        /// Invokes the handler, if any, and returns 0.
        /// </summary>
        protected int FireEvent(EventHandler<EventArgs> handler)
        {
            handler?.Invoke(this, EventArgs.Empty);
            return 0;
        }

        public virtual int OnMultipleDevicePropertiesChanged(ref string[] propertyNames)
        {
            return 0;
        }

        public virtual int OnSingleDevicePropertyChanged(string propertyName)
        {
            return 0;
        }

        /// <summary>
        /// The base's own pages: one for the connect wizard, none otherwise.
        /// </summary>
        public virtual object[] ProvideWizardPages(WizardPurpose purpose, int commandID)
        {
            if (purpose == WizardPurpose.ConnectWizard)
            {
                return new object[] { new PlatformNameWizardPage(this) };
            }
            return null;
        }

        /// <summary>
        /// The host asks for the raster providers of a variable description.
        /// </summary>
        public IEnumerable<IRasterProvider> ProvideRasterProviders(IVDVariableDescription legacyVariableDescription)
        {
            return GetRasterProvider(legacyVariableDescription);
        }

        protected virtual IEnumerable<IRasterProvider> GetRasterProvider(IVDVariableDescription legacyVariableDescription)
        {
            return new IRasterProvider[0];
        }

        public virtual bool SupportVariableDescription(IVariableDescriptionContainer variableDescriptionContainer)
        {
            return false;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && Device != null)
            {
                Device.PropertyValueChanged -= DevicePropertyValueChanged;
            }
        }
    }
}

namespace torneTec.PlatformObjects.Common.Inheritance
{
    /// <summary>
    /// The inheritance settings of a platform.
    /// </summary>
    public class InheritanceSettings : IPmInheritanceSettings
    {
        public bool InheritanceEnabled { get; set; }

        public bool IPAddressEnabled { get; set; }
    }

    /// <summary>
    /// A device extension whose settings may be inherited.
    /// </summary>
    public abstract class InheritanceDeviceExtensionBase : DeviceExtensionBase
    {
        private readonly InheritanceSettings inheritanceSettings = new InheritanceSettings();

        [Browsable(false)]
        public IPmInheritanceSettings InheritanceSettings
        {
            get { return inheritanceSettings; }
        }

        [Browsable(false)]
        public virtual string IPAddressPropertyName
        {
            get { return string.Empty; }
        }
    }

    /// <summary>
    /// The general settings of a calibration device, kept in memory.
    /// </summary>
    public abstract class InheritanceGeneralSettingsBaseCalibrationDevice
    {
        protected InheritanceGeneralSettingsBaseCalibrationDevice(DeviceExtensionBase platform)
        {
            Platform = platform;
        }

        [Browsable(false)]
        public DeviceExtensionBase Platform { get; }

        /// <summary>
        /// The online calibration behaviours this device supports.
        /// </summary>
        [Browsable(false)]
        public ICollection<OnlineCalibrationBehavior> SupportedOnlineCalibrationBehaviors { get; } = new HashSet<OnlineCalibrationBehavior>();

        public AutomaticReconnectBehavior AutomaticReconnectBehavior { get; set; }

        public bool ConfirmAutomaticPageSwitch { get; set; }

        public bool CrossRead { get; set; }

        public bool DisplayStatusInformation { get; set; }

        public bool EnablePlatform { get; set; } = true;

        public bool EnableResynchronizePlatform { get; set; }

        public InitialPageType InitialPage { get; set; }

        public bool ModelIsExecutedInRealTime { get; set; }

        public OnlineCalibrationBehavior ResumeOnlineCalibrationBehavior { get; set; }

        public OnlineCalibrationBehavior StartOnlineCalibrationBehavior { get; set; }

        public virtual bool StartUnplugged { get; set; }

        public bool VerifyPageConsistency { get; set; }

        public bool SupportsResumeOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior)
        {
            return SupportedOnlineCalibrationBehaviors.Contains(behavior);
        }

        public bool SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior behavior)
        {
            return SupportedOnlineCalibrationBehaviors.Contains(behavior);
        }
    }
}
