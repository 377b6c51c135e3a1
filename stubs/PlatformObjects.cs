// Stand-in for the maker's shared platform objects: CAN interface selection, CAN settings, memory
// segments, wizard pages, UI type editors, resource strings and small helpers. Not the maker's
// code: plain classes that hold what they are given.
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Controls.InterfaceSelectionDialog.Interfaces;

namespace torneTec.PlatformObjects.CAN
{
    /// <summary>
    /// The attributes that narrow the search for CAN interfaces.
    /// </summary>
    public class PmCANInterfaceSearchAttributes
    {
        public List<string> IpAddresses { get; } = new List<string>();
    }

    /// <summary>
    /// The CAN channel the platform uses, chosen from the channels the host offers.
    /// </summary>
    public class PmCANInterfaceSelection : IPmCANInterfaceSelection, IInterfaceSelectionDialogData
    {
        public PmCANInterfaceSelection(DeviceExtensionBase platform)
        {
            Platform = platform;
        }

        public DeviceExtensionBase Platform { get; }

        /// <summary>The channels the host currently offers.</summary>
        public List<string> OfferedChannels { get; } = new List<string>();

        /// <summary>The channels found by the last refresh.</summary>
        public List<string> AvailableChannels { get; } = new List<string>();

        public string CurrentChannel { get; set; }

        public PmCANInterfaceSearchAttributes InterfaceSearchAttributes { get; } = new PmCANInterfaceSearchAttributes();

        /// <summary>
        /// Takes the offered channels as available and keeps the selection only while it is still
        /// offered; otherwise the first channel is selected.
        /// </summary>
        public void UpdateAvailableChannelsAndCurrentSelection(object arg)
        {
            AvailableChannels.Clear();
            AvailableChannels.AddRange(OfferedChannels);
            if (CurrentChannel == null || !AvailableChannels.Contains(CurrentChannel))
            {
                CurrentChannel = AvailableChannels.FirstOrDefault();
            }
        }

        public override string ToString()
        {
            return CurrentChannel ?? string.Empty;
        }
    }

    /// <summary>
    /// The CAN bus settings of the platform.
    /// </summary>
    public class PmCANSettings : IPmCANSettings
    {
        public PmCANSettings(DeviceExtensionBase platform)
        {
            Platform = platform;
        }

        public DeviceExtensionBase Platform { get; }

        public int Baudrate { get; set; } = 500000;

        public override string ToString()
        {
            return Baudrate + " Bd";
        }
    }
}

namespace torneTec.PlatformObjects.Common
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigureAttribute : Attribute
    {
        public ConfigureAttribute(bool configure)
        {
            Configure = configure;
        }

        public bool Configure { get; }
    }

    public static class EcuImageExtensions
    {
        public static string[] Extensions { get; } = { ".hex", ".s19", ".mot" };
    }

    /// <summary>
    /// One memory segment of the ECU.
    /// </summary>
    public class MemorySegment
    {
        public MemorySegment(string name, int address, int size)
        {
            Name = name;
            Address = address;
            Size = size;
        }

        public string Name { get; }

        public int Address { get; }

        public int Size { get; }
    }

    /// <summary>
    /// The memory segments of the platform, rebuilt from the defined segments.
    /// </summary>
    public class PmMemorySegments : IPmMemorySegments
    {
        public PmMemorySegments(DeviceExtensionBase platform)
        {
            Platform = platform;
        }

        public DeviceExtensionBase Platform { get; }

        /// <summary>The segments as defined by the host.</summary>
        public List<MemorySegment> Definitions { get; } = new List<MemorySegment>();

        /// <summary>The segments as of the last rebuild, ordered by address.</summary>
        public List<MemorySegment> Collection { get; } = new List<MemorySegment>();

        public void UpdateMemorySegmentsCollection()
        {
            Collection.Clear();
            Collection.AddRange(Definitions.OrderBy(segment => segment.Address));
        }

        public override string ToString()
        {
            return Collection.Count + " segment(s)";
        }
    }

    public enum SupportedPages
    {
        Connect,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class WizardPagesAttribute : Attribute
    {
        public WizardPagesAttribute(SupportedPages pages)
        {
            Pages = pages;
        }

        public SupportedPages Pages { get; }
    }

    public enum WizardPurpose
    {
        ConnectWizard,
        SettingsWizard,
    }
}

namespace torneTec.PlatformObjects.Common.Resources
{
    public static class CommonResources
    {
        public static string IDS_DEFAULT_VALUE { get; } = "<not available>";

        public static string IDS_EXCEPTION_PROPERTY_NOT_AVAILABLE { get; } = "The property is not available.";
    }
}

namespace torneTec.PlatformObjects.XCP.Resources
{
    public static class XcpResource
    {
        public static string IDS_ERROR_NOT_ALLOWED_WHILE_READ_SETTINGS_FROM_ECU_IS_DEACTIVED { get; } = "Not allowed while reading the settings from the ECU is deactivated.";

        public static string IDS_ERROR_NOT_ALLOWED_WHILE_READ_SETTINGS_FROM_A2L_IS_DEACTIVED { get; } = "Not allowed while reading the settings from the A2L file is deactivated.";
    }
}

namespace torneTec.PlatformObjects.XCP
{
}

namespace torneTec.PlatformObjects.Controls
{
    using torneTec.PlatformObjects.Common;

    /// <summary>
    /// Shows the memory segments it is initialised with.
    /// </summary>
    public class MemorySegmentsControl : UserControl
    {
        public PmMemorySegments MemorySegments { get; private set; }

        public void InitData(PmMemorySegments memorySegments)
        {
            MemorySegments = memorySegments;
        }
    }

    /// <summary>
    /// The base's own connect wizard page: the platform's name.
    /// </summary>
    public class PlatformNameWizardPage : UserControl
    {
        public PlatformNameWizardPage(DeviceExtensionBase platform)
        {
            Platform = platform;
        }

        public DeviceExtensionBase Platform { get; }
    }
}

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionDialog.Interfaces
{
    public interface IInterfaceSelectionDialogData
    {
    }
}

namespace torneTec.PlatformObjects.Controls.InterfaceSelectionWizardPage
{
    /// <summary>
    /// The wizard page that selects the CAN interface.
    /// </summary>
    public class InterfaceSelectionWizardPage : UserControl
    {
        public InterfaceSelectionWizardPage(IInterfaceSelectionDialogData data)
        {
            Data = data;
        }

        public IInterfaceSelectionDialogData Data { get; }
    }
}

namespace torneTec.PlatformObjects.Misc
{
    public static class LogFilePathConverter
    {
        public static string DefaultPathVariable { get; } = "%DEFAULT_LOG_PATH%";

        public static string DefaultPath { get; } = Path.Combine(Path.GetTempPath(), "ProtocolLogs");
    }
}

namespace torneTec.PlatformObjects.UITypeEditors
{
    public class DSCANSettingsBitTimingParametersTypeEditor : UITypeEditor
    {
    }

    public class InterfaceSelectionUITypeEditor : UITypeEditor
    {
    }

    public class LogFilesDirectoryDialogUIEditor : UITypeEditor
    {
    }

    public class MemorySegmentsTypeEditor : UITypeEditor
    {
    }

    public class PathDialogUIEditor : UITypeEditor
    {
    }
}

namespace torneTec.PlatformManagement.Foundation.Utils
{
    public static class FileSystemHelper
    {
        /// <summary>
        /// True when the path holds a character Windows does not allow: &lt;&gt;"|?* or a control
        /// character.
        /// </summary>
        public static bool FileHasInvalidChars(string path)
        {
            return path != null && path.Any(c => c < 32 || "<>\"|?*".IndexOf(c) >= 0);
        }
    }
}
