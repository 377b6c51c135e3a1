// Stand-in for the host program's platform-management observer interfaces, its message handler,
// its variables management and the variable framework's raster providers. Not the maker's code:
// plain classes that hold what they are given, so that the plug-in's host calls can be run.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.BasicVarDesc;
using torneTec.Common.VariableFramework.IFDataAccess.ConsumerInterfaces;
using torneTec.Common.VariableFramework.RasterService.Interfaces.Provider;
using torneTec.Common.VariableFramework.RasterService.Messages;
using torneTec.Common.VariableFramework.VariableDescriptionModel;
using torneTec.ControlDesk.Devices.VariableDescription;
using torneTec.ControlDeskSequenceController.Interfaces;

namespace torneTec.InterfaceDefinitions.PlatformManagement
{
    /// <summary>
    /// The host subscribes to the connection events through this interface.
    /// </summary>
    public interface IConnectionEvents
    {
        event EventHandler<EventArgs> PlatformConnected;

        event EventHandler<EventArgs> PlatformDisconnected;

        event EventHandler<EventArgs> PlatformPlugged;

        event EventHandler<EventArgs> PlatformUnplugged;
    }

    /// <summary>
    /// The host subscribes to the online calibration events through this interface.
    /// </summary>
    public interface ICalibrationEvents
    {
        event EventHandler<EventArgs> PlatformOnlineCalibrationStarted;

        event EventHandler<EventArgs> PlatformOnlineCalibrationStarting;

        event EventHandler<EventArgs> PlatformOnlineCalibrationStartingFailed;

        event EventHandler<EventArgs> PlatformOnlineCalibrationStopped;
    }

    /// <summary>
    /// The host subscribes to the measurement events through this interface.
    /// </summary>
    public interface IMeasurementEvents
    {
        event EventHandler<EventArgs> PlatformMeasurementDataLost;

        event EventHandler<EventArgs> PlatformMeasurementStarted;

        event EventHandler<EventArgs> PlatformMeasurementStarting;

        event EventHandler<EventArgs> PlatformMeasurementStartingFailed;

        event EventHandler<EventArgs> PlatformMeasurementStopped;

        event MeasurementEventHandler PlatformMeasurementDataLossDetected;
    }

    /// <summary>
    /// The platform manager notifies connection changes through this interface.
    /// </summary>
    public interface IConnectionDeviceEvents
    {
        int OnPlatformConnected();

        int OnPlatformDisconnected();

        int OnPlatformPlugged();

        int OnPlatformUnplugged();
    }

    /// <summary>
    /// The platform manager notifies online calibration changes through this interface.
    /// </summary>
    public interface ICalibrationDeviceEvents
    {
        int OnPlatformOnlineCalibrationStarted();

        int OnPlatformOnlineCalibrationStarting();

        int OnPlatformOnlineCalibrationStartingFailed();

        int OnPlatformOnlineCalibrationStopped();
    }

    /// <summary>
    /// The platform manager notifies measurement changes through this interface.
    /// </summary>
    public interface IMeasurementDeviceEvents
    {
        int OnPlatformMeasurementDataLost();

        int OnPlatformMeasurementStarted();

        int OnPlatformMeasurementStarting();

        int OnPlatformMeasurementStartingFailed();

        int OnPlatformMeasurementStopped();

        int OnPlatformMeasurementBufferOverflowDetected(double timestamp);
    }

    public interface IPlatformCalibration
    {
    }

    public interface IPlatformMeasurement
    {
    }

    /// <summary>
    /// Carries the timestamp of a measurement data loss.
    /// </summary>
    public class MeasurementEventArgs : EventArgs
    {
        public MeasurementEventArgs(double timestamp)
        {
            Timestamp = timestamp;
        }

        public double Timestamp { get; }
    }

    public delegate void MeasurementEventHandler(object sender, MeasurementEventArgs e);

    public enum PfmPlatformType
    {
        pfmPlatformTypeCCP,
    }
}

namespace torneTec.Common.MessageHandler
{
    public enum Severity
    {
        BaseInfo,
        BaseWarn,
        BaseException,
    }

    /// <summary>
    /// A message for the host's message handler.
    /// </summary>
    public class BaseMessage
    {
        public BaseMessage(Severity severity)
        {
            Severity = severity;
        }

        public Severity Severity { get; }

        public int MainModuleNumber { get; set; }

        public int SubModuleNumber { get; set; }

        public int MessageCode { get; set; }

        public List<string> Parameters { get; } = new List<string>();

        public void AddParameter(string parameter)
        {
            Parameters.Add(parameter);
        }
    }

    /// <summary>
    /// Submits messages under one module's numbers and keeps what was submitted.
    /// </summary>
    public class MessageWrapper
    {
        public MessageWrapper(int mainModuleNumber, int subModuleNumber)
        {
            MainModuleNumber = mainModuleNumber;
            SubModuleNumber = subModuleNumber;
        }

        public int MainModuleNumber { get; }

        public int SubModuleNumber { get; }

        public List<BaseMessage> Submitted { get; } = new List<BaseMessage>();

        public void SubmitAndForget(BaseMessage message)
        {
            Submitted.Add(message);
        }
    }
}

namespace torneTec.Common.BasicVarDesc
{
    /// <summary>
    /// The host's legacy variable description.
    /// </summary>
    public interface IVDVariableDescription
    {
    }
}

namespace torneTec.Common.VariableFramework.VariableDescriptionModel
{
    public interface IFormatSpecificData
    {
        object A2LData { get; }
    }

    public interface IVariableDescriptionContainer
    {
        IFormatSpecificData FormatSpecificData { get; }
    }

    public interface IVariableDescription
    {
        IVariableDescriptionContainer Container { get; }
    }

    /// <summary>
    /// What the host noted while it read an A2L file: its event channels and its messages.
    /// </summary>
    public class A2LData
    {
        public List<string> EventChannels { get; } = new List<string>();

        public List<RasterMessage> Messages { get; } = new List<RasterMessage>();
    }

    /// <summary>
    /// A variable description container; FormatSpecificData carries the A2L data, if any.
    /// </summary>
    public class VariableDescriptionContainer : IVariableDescriptionContainer, IFormatSpecificData
    {
        public VariableDescriptionContainer(A2LData a2lData)
        {
            A2LData = a2lData;
        }

        public A2LData A2LData { get; }

        object IFormatSpecificData.A2LData
        {
            get { return A2LData; }
        }

        public IFormatSpecificData FormatSpecificData
        {
            get { return this; }
        }
    }

    /// <summary>
    /// The modern variable description; the legacy one wraps it.
    /// </summary>
    public class VariableDescription : IVariableDescription
    {
        public VariableDescription(IVariableDescriptionContainer container)
        {
            Container = container;
        }

        public IVariableDescriptionContainer Container { get; }
    }
}

namespace torneTec.Common.VariableFramework.RasterService.Messages
{
    public enum Severity
    {
        Info,
        Warning,
        Error,
    }

    public interface IRasterMessage
    {
        Severity Severity { get; }

        string Text { get; }
    }

    public interface IRasterGroups
    {
        IEnumerable<IRasterMessage> Messages { get; }
    }

    /// <summary>
    /// A message with its severity and text.
    /// </summary>
    public class RasterMessage : IRasterMessage
    {
        public RasterMessage(Severity severity, string text)
        {
            Severity = severity;
            Text = text;
        }

        public Severity Severity { get; }

        public string Text { get; }
    }
}

namespace torneTec.Common.VariableFramework.RasterService.Interfaces.Provider
{
    public interface IRasterProvider
    {
    }
}

namespace torneTec.Common.VariableFramework.IFDataAccess.ConsumerInterfaces
{
    public interface IIfDataAccessFactory
    {
    }
}

namespace torneTec.Common.VariableFramework.IFDataAccess.Implementation
{
    public class IfDataAccessFactory : IIfDataAccessFactory
    {
    }
}

namespace torneTec.Common.VariableFramework.RasterService.Provider.Ccp
{
    /// <summary>
    /// Makes one raster group per event channel of the description's A2L data.
    /// </summary>
    public class CcpRasterProvider : IRasterProvider
    {
        public CcpRasterProvider(IVariableDescription variableDescription, IIfDataAccessFactory ifDataAccessFactory)
        {
            Groups = new RasterGroups((A2LData)variableDescription.Container.FormatSpecificData.A2LData);
        }

        public RasterGroups Groups { get; }

        /// <summary>
        /// The groups and the messages noted while they were made.
        /// </summary>
        public class RasterGroups : IRasterGroups
        {
            public RasterGroups(A2LData a2l)
            {
                Names = a2l.EventChannels.ToList();
                Messages = a2l.Messages.ToList();
            }

            /// <summary>The group names, one per event channel.</summary>
            public List<string> Names { get; }

            public IEnumerable<IRasterMessage> Messages { get; }
        }
    }
}

namespace torneTec.Common.VariableFramework.RasterService.Provider.OnChange
{
    public class OnChangeRasterProvider : IRasterProvider
    {
        public OnChangeRasterProvider(IVariableDescriptionContainer container)
        {
            Container = container;
        }

        public IVariableDescriptionContainer Container { get; }
    }
}

namespace torneTec.Common.VariableFramework.RasterService.Provider.HardwarePolling
{
    public static class HardwarePollingRasterProviderFactory
    {
        public static IRasterProvider CreateDefaultProvider(IVariableDescriptionContainer container)
        {
            return new HardwarePollingRasterProvider(container);
        }
    }

    public class HardwarePollingRasterProvider : IRasterProvider
    {
        public HardwarePollingRasterProvider(IVariableDescriptionContainer container)
        {
            Container = container;
        }

        public IVariableDescriptionContainer Container { get; }
    }
}

namespace torneTec.ControlDesk
{
    public static class ServiceProviderExtensions
    {
        public static T GetService<T>(this IServiceProvider serviceProvider)
        {
            return (T)serviceProvider.GetService(typeof(T));
        }
    }
}

namespace torneTec.ControlDesk.Devices.VariableDescription
{
    public interface IVarDescWrapperConverter
    {
        IVariableDescription GetModernForLegacy(IVDVariableDescription legacyVariableDescription);
    }
}

namespace torneTec.ControlDesk.VariablesManagement.Interfaces
{
    public interface IVariablesManagement
    {
        IVarDescWrapperConverter VarDescWrapperConverter { get; }
    }

    /// <summary>
    /// The host calls this when a variable description is deleted.
    /// </summary>
    public interface ISupportingCleanUpOnDeleteVariableDescription
    {
        void CleanUpOnDeleteVariableDescription(ICSCContextDeleteVariableDescription context);
    }

    /// <summary>
    /// The host's variables management: the legacy description it converts wraps its modern one.
    /// </summary>
    public class VariablesManagement : IVariablesManagement, IVarDescWrapperConverter
    {
        public IVarDescWrapperConverter VarDescWrapperConverter
        {
            get { return this; }
        }

        public IVariableDescription GetModernForLegacy(IVDVariableDescription legacyVariableDescription)
        {
            return ((LegacyVariableDescription)legacyVariableDescription).Modern;
        }
    }

    /// <summary>
    /// A legacy description wrapping its modern one.
    /// </summary>
    public class LegacyVariableDescription : IVDVariableDescription
    {
        public LegacyVariableDescription(IVariableDescription modern)
        {
            Modern = modern;
        }

        public IVariableDescription Modern { get; }
    }
}

namespace torneTec.ControlDeskSequenceController.Interfaces
{
    public interface ICSCContextDeleteVariableDescription
    {
    }

    /// <summary>
    /// The context of a variable description's deletion.
    /// </summary>
    public class CSCContextDeleteVariableDescription : ICSCContextDeleteVariableDescription
    {
    }
}
