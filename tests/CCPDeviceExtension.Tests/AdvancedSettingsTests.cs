/*
 * Checks that the CCP advanced settings and their protocol logging map each value onto a stored
 * device property, often under an XCP name and in another form. Each test either writes through
 * the platform object (directly or through Setting.Set) and reads the stored property back, or
 * writes the stored property and reads it through the object. Flags are stored as 1 or 0, byte
 * order as text, and one logging level in each of two properties. The log folder is stored with a
 * default-path variable, and the file size in bytes.
 */
using System;
using System.Runtime.InteropServices;
using torneTec.Common.InterfaceDefinitions.InternalDeviceEnumsLib;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects;
using torneTec.PlatformObjects.Misc;
using Xunit;

namespace CCPDeviceExtension.Tests
{
    /// <summary>
    /// Advanced settings and protocol logging.
    /// </summary>
    public class AdvancedSettingsTests : PlatformTest
    {
        /// <summary>
        /// An expression-bodied property, so every use goes back through the platform's CCP
        /// settings to reach the Advanced object.
        /// </summary>
        private IPmCCPSettingsAdvanced Pm => ((IPmCCPPlatform)f.Platform).CCPSettings.Advanced;

        [Fact]
        public void AdvancedFlagsAreStoredAsOneOrZero()
        {
            // The two arrays pair by index: flags[i] is the setting name and stored[i] the device
            // property it writes, so both must keep the same order and length.
            string[] flags = { "ReadCCPSettingsFromECU", "ReadCCPSettingsFromA2L", "CyclicStatusDetection", "OverloadIndication", "SplitArrayIntoBaseTypes", "PreferCCPSettingsFromECU", "PreferCCPSettingsFromA2L" };
            string[] stored = { "ReadXCPSettingsFromECU", "ReadXCPSettingsFromA2L", "GetStatusEnabled", "OverloadIndicationEnabled", "SplitMeaArrayIntoBaseTypes", "PreferXCPSettingsFromECU", "PreferXCPSettingsFromA2L" };
            // Each Read flag comes before its Prefer flag in this loop, and another test shows
            // that setting a Prefer flag is refused while its Read flag is off.
            for (int i = 0; i < flags.Length; i++)
            {
                Setting.Set(f.Platform, "advanced", flags[i], true, true);
                Assert.Equal(1, f.Read(stored[i]));
                Assert.Equal(true, Setting.Get(f.Platform, "advanced", flags[i]));
            }
            // Runs in reverse, so each Prefer flag is cleared before the Read flag it depends on.
            for (int i = flags.Length - 1; i >= 0; i--)
            {
                Setting.Set(f.Platform, "advanced", flags[i], false, true);
                Assert.Equal(0, f.Read(stored[i]));
            }
        }

        [Theory]
        [InlineData(ByteOrder.Intel, "Intel")]
        [InlineData(ByteOrder.Motorola, "Motorola")]
        public void ByteOrderTextMapsBothWaysAndUnknownTextIsRefused(ByteOrder order, string text)
        {
            IPmCCPSettingsAdvanced a = Pm;
            string changed = null;
            f.Platform.CCPSettings.Advanced.PropertyChanged += (sender, e) => changed = e.PropertyName;
            // Assigning the opposite order first makes the next assignment a real change, so the
            // PropertyChanged check sees it even when the property already held the order under
            // test.
            a.ServiceByteOrder = order == ByteOrder.Intel ? ByteOrder.Motorola : ByteOrder.Intel;
            a.ServiceByteOrder = order;
            Assert.Equal("ServiceByteOrder", changed);
            Assert.Equal(text, f.Read("CCPByteOrder"));
            Assert.Equal(order, a.ServiceByteOrder);
            // Upper-cased text such as "INTEL" is not accepted as stored text, and reading the
            // property then throws ArgumentException.
            f.Device.SetPropertyValue("CCPByteOrder", text.ToUpperInvariant());
            Assert.Throws<ArgumentException>(() => f.Platform.CCPSettings.Advanced.ServiceByteOrder);
        }

        [Theory]
        [InlineData("ReadCCPSettingsFromECU", "PreferCCPSettingsFromECU", "PreferXCPSettingsFromECU")]
        [InlineData("ReadCCPSettingsFromA2L", "PreferCCPSettingsFromA2L", "PreferXCPSettingsFromA2L")]
        public void PreferIsRefusedAndReadsFalseWhileItsReadFlagIsOff(string read, string prefer, string stored)
        {
            // The refusal comes as a COMException, and the stored value stays 0.
            Assert.Throws<COMException>(() => Setting.Set(f.Platform, "advanced", prefer, true, true));
            Assert.Equal(0, f.Read(stored));
            Setting.Set(f.Platform, "advanced", read, true, true);
            Setting.Set(f.Platform, "advanced", prefer, true, true);
            // Turning the Read flag off afterwards is allowed. The Prefer flag then reads false,
            // while its stored value stays 1.
            Setting.Set(f.Platform, "advanced", read, false, true);
            Assert.Equal(false, Setting.Get(f.Platform, "advanced", prefer));
            Assert.Equal(1, f.Read(stored));
        }

        /// <summary>
        /// Both stored properties take the same LogLevel. For example, with Full in both,
        /// Communication reads None and Configuration reads Full. Writing those back stores None
        /// for communications and Full for configuration.
        /// </summary>
        [Theory]
        [InlineData(LogLevel.None, ProtocolCommunicationLogging.None, ProtocolConfigurationLogging.None)]
        [InlineData(LogLevel.ProtocolData, ProtocolCommunicationLogging.ProtocolData, ProtocolConfigurationLogging.None)]
        [InlineData(LogLevel.ProtocolDebug, ProtocolCommunicationLogging.ProtocolAndPlatformDebug, ProtocolConfigurationLogging.None)]
        [InlineData(LogLevel.Full, ProtocolCommunicationLogging.None, ProtocolConfigurationLogging.Full)]
        public void LoggingLevelsMapBothWays(LogLevel level, ProtocolCommunicationLogging communication, ProtocolConfigurationLogging configuration)
        {
            IPmCalibrationPlatformProtocolLogging log = Pm.ProtocolLayerLogging;
            f.Device.SetPropertyValue("ProtocolLayerLoggingLevelCommunications", level);
            f.Device.SetPropertyValue("ProtocolLayerLoggingLevelConfig", level);
            Assert.Equal(communication, log.Communication);
            Assert.Equal(configuration, log.Configuration);
            log.Communication = communication;
            log.Configuration = configuration;
            // For any level other than Full, the communications property gets the level back and
            // the configuration property gets None.
            Assert.Equal(level == LogLevel.Full ? LogLevel.None : level, f.Read("ProtocolLayerLoggingLevelCommunications"));
            Assert.Equal(level == LogLevel.Full ? LogLevel.Full : LogLevel.None, f.Read("ProtocolLayerLoggingLevelConfig"));
        }

        /// <summary>
        /// Cases: a path under the default path is stored with the variable in its place, and an
        /// empty folder becomes the variable alone. A lower-case variable is stored upper-case.
        /// "C:\\Logs\\Can" at run time is stored as C:\Logs\Can. Reading expands the variable
        /// again.
        /// </summary>
        [Theory]
        [InlineData("{default}/run1", "%DEFAULT_LOG_PATH%/run1")]
        [InlineData("{default}", "%DEFAULT_LOG_PATH%")]
        [InlineData("", "%DEFAULT_LOG_PATH%")]
        [InlineData("%default_log_path%", "%DEFAULT_LOG_PATH%")]
        [InlineData("/data/logs", "/data/logs")]
        [InlineData("C:\\\\Logs\\\\Can", "C:\\Logs\\Can")]
        public void LogFolderSwapsTheDefaultPathVariableInAndOut(string folder, string stored)
        {
            IPmCalibrationPlatformProtocolLogging log = Pm.ProtocolLayerLogging;
            // "{default}" is this test's placeholder. For example, "{default}/run1" becomes
            // DefaultPath + "/run1" before the write.
            log.LogFilesDirectoryName = folder.Replace("{default}", LogFilePathConverter.DefaultPath);
            Assert.Equal(stored, f.Read("LogFileDir"));
            Assert.Equal(stored.Replace("%DEFAULT_LOG_PATH%", LogFilePathConverter.DefaultPath), log.LogFilesDirectoryName);
        }

        /// <summary>
        /// 1 MB is 1048576 bytes. 2047 × 1048576 = 2146435072 is the largest whole number of
        /// megabytes below int.MaxValue (2147483647), since 2048 MB would overflow.
        /// </summary>
        [Theory]
        [InlineData(1, 1048576)]
        [InlineData(2047, 2146435072)]
        public void MaximumFileSizeIsHeldInBytesAndShownInMegabytes(int megabytes, int bytes)
        {
            IPmCalibrationPlatformProtocolLogging log = Pm.ProtocolLayerLogging;
            CCPProtocolLogging grid = f.Platform.CCPSettings.Advanced.ProtocolLayerLogging;
            log.MaximumFileSize = bytes;
            Assert.Equal(bytes, f.Read("MaxFileSize"));
            Assert.Equal(megabytes, grid.MaxFileSizeForGrid);
            // The grid writes megabytes, so 3 is held as 3 × 1048576 = 3145728 bytes.
            grid.MaxFileSizeForGrid = 3;
            Assert.Equal(3 * 1048576, log.MaximumFileSize);
        }
    }
}
