/*
 * Checks the CCP settings that the platform's automation interface exposes against the device
 * properties behind them, through the fixture `f` and the `Setting` helper. Most tests write
 * through automation and read the raw device property, or change the device property and read it
 * back through automation. The last argument of `Setting.Set` chooses a path: with true a bad
 * value throws `ArgumentException` and the device keeps its old value, while with false the value
 * is clamped or dropped.
 */
using System;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects;
using Xunit;

namespace CCPDeviceExtension.Tests
{
    /// <summary>
    /// CCP settings, CAN identifiers, acknowledge, checksum, seed and key, timeouts, pages and
    /// general settings.
    /// </summary>
    public class SettingsTests : PlatformTest
    {
        /// <summary>
        /// The cast is done on every access, so each test sees the settings of the fixture's
        /// current platform.
        /// </summary>
        private IPmCCPSettings Pm => ((IPmCCPPlatform)f.Platform).CCPSettings;

        [Fact]
        public void CcpVersionIsReadFromTheDevice()
        {
            // The second read follows the device property, which shows the value is read from the
            // device each time and not cached.
            Assert.Equal("2.1", Pm.CCPVersion);
            f.Device.SetPropertyValue("CCPVersion", "2.0");
            Assert.Equal("2.0", Pm.CCPVersion);
        }

        [Theory]
        [InlineData("settings", "StationAddress", "StationAddress", 0x35, 0x10000, 0xFFFF)]
        [InlineData("checksum", "MaximumBlockSize", "MaxBlockSizeCS", 0x4000, 0, 1)]
        [InlineData("timeouts", "BUILD_CHECKSUM", "TimeoutBuildChksum", 30000, 600001, 600000)]
        [InlineData("timeouts", "Commands", "Timeout", 100, 0, 1)]
        [InlineData("reference", "Address", "RPAddress", 0x7FFFFFFF, -1, 0)]
        [InlineData("reference", "AddressExtension", "RPAddressExt", 1, 0x100, 0xFF)]
        [InlineData("working", "Address", "WPAddress", 0x2000, -5, 0)]
        [InlineData("working", "AddressExtension", "WPAddressExt", 0xFF, 0x1FF, 0xFF)]
        [InlineData("logging", "MaximumFileSize", "MaxFileSize", 2 * 1024 * 1024, 100, 1024 * 1024)]
        [InlineData("master", "Value", "MasterIdentifier", 0x7E0, 0x20000000, 0x1FFFFFFF)]
        [InlineData("slave", "Value", "SlaveIdentifier", 0, 0x7FFFFFFF, 0x1FFFFFFF)]
        public void VerifiedValueIsStoredAndOutOfRangeIsRefusedToAutomationAndCorrectedInTheGrid(string owner, string property, string deviceProperty, int value, int outOfRange, int corrected)
        {
            // Grid correction clamps to the nearest bound, for example StationAddress 0x10000
            // becomes 0xFFFF, WPAddress -5 becomes 0 and MaximumFileSize 100 becomes 1024 * 1024.
            Setting.Set(f.Platform, owner, property, value, true);
            Assert.Equal(value, f.Read(deviceProperty));
            Assert.Equal(value, Setting.Get(f.Platform, owner, property));
            Assert.Throws<ArgumentException>(() => Setting.Set(f.Platform, owner, property, outOfRange, true));
            // A refused automation write must leave the earlier stored value untouched.
            Assert.Equal(value, f.Read(deviceProperty));
            Setting.Set(f.Platform, owner, property, outOfRange, false);
            Assert.Equal(corrected, f.Read(deviceProperty));
        }

        [Theory]
        [InlineData("checksum", "ChecksumDLLFullPath", "ASAP1aExternalDll", "/cs/add.dll")]
        [InlineData("seedkey", "SeedAndKeyCALDLLFullPath", "SeedKeyDllCal", "/keys/cal.dll")]
        [InlineData("seedkey", "SeedAndKeyDAQDLLFullPath", "SeedKeyDllDaq", "/keys/daq.dll")]
        [InlineData("seedkey", "SeedAndKeyPGMDLLFullPath", "SeedKeyDllPgm", "C:\\keys\\pgm.dll")]
        [InlineData("logging", "LogFilesDirectoryName", "LogFileDir", "/data/logs")]
        public void PathIsStoredAndOneWithInvalidCharactersGivesAutomationTheDeviceExceptionAndIsDroppedInTheGrid(string owner, string property, string deviceProperty, string path)
        {
            Setting.Set(f.Platform, owner, property, path, true);
            Assert.Equal(path, f.Read(deviceProperty));
            Assert.Equal(path, Setting.Get(f.Platform, owner, property));
            // The exception message must name the offending part of the path, here "a|b".
            ArgumentException e = Assert.Throws<ArgumentException>(() => Setting.Set(f.Platform, owner, property, "/data/a|b", true));
            Assert.Contains("a|b", e.Message);
            // On the grid path an invalid path is dropped without an exception, so the device
            // keeps the earlier path.
            Setting.Set(f.Platform, owner, property, "/data/a?b", false);
            Assert.Equal(path, f.Read(deviceProperty));
        }

        [Theory]
        [InlineData(0, 0)]
        [InlineData(50, 500000)]
        [InlineData(214748, 2147480000)]
        public void AcknowledgeIsStoredAsOneOrZeroAndItsTimeoutTimesTenThousand(int milliseconds, int stored)
        {
            IPmXCPCanAckSettings ack = Pm.CANAcknowledge;
            // Setting ACK to true first makes the next write a real change, so the
            // zero-millisecond row really drives EvaluateACK to 0.
            ack.ACK = true;
            ack.ACK = milliseconds != 0;
            Assert.Equal(milliseconds != 0 ? 1 : 0, f.Read("EvaluateACK"));
            // The device stores ten thousand units per millisecond: 50 gives 500000, and 214748
            // gives 2147480000, just below int.MaxValue.
            ack.ACKTimeout = milliseconds;
            Assert.Equal(stored, f.Read("ACKTimeout"));
            Assert.Equal(milliseconds, ack.ACKTimeout);
            // Extra units below one millisecond are truncated on reading: for the last row
            // 2147480000 + 3647 is int.MaxValue and still reads back as 214748.
            f.Device.SetPropertyValue("ACKTimeout", stored + 3647);
            Assert.Equal(milliseconds, ack.ACKTimeout);
        }

        [Theory]
        [InlineData(CCPChecksumCalculationType.UserDefinedDLL, "user defined (DLL)")]
        [InlineData(CCPChecksumCalculationType.ADD_11, "ADD_11")]
        [InlineData(CCPChecksumCalculationType.ADD_12, "ADD_12")]
        [InlineData(CCPChecksumCalculationType.ADD_14, "ADD_14")]
        [InlineData(CCPChecksumCalculationType.ADD_22, "ADD_22")]
        [InlineData(CCPChecksumCalculationType.ADD_24, "ADD_24")]
        [InlineData(CCPChecksumCalculationType.ADD_44, "ADD_44")]
        [InlineData(CCPChecksumCalculationType.CRC_16, "CRC_16")]
        [InlineData(CCPChecksumCalculationType.CRC_16_CITT, "CRC16_CITT")]
        [InlineData(CCPChecksumCalculationType.CRC_16_CITT_REVERSE, "CRC_16_CITT_REVERSE")]
        [InlineData(CCPChecksumCalculationType.CRC_32, "CRC_32")]
        public void ChecksumAlgorithmNamesMapBothWays(CCPChecksumCalculationType algorithm, string name)
        {
            IPmCCPChecksumCalculation cs = Pm.ChecksumCalculation;
            // Device names mostly match the enum names, but CRC_16_CITT is stored as "CRC16_CITT"
            // and UserDefinedDLL as "user defined (DLL)".
            cs.Algorithm = algorithm;
            Assert.Equal(name, f.Read("SelectedCSAlgorithm"));
            Assert.Equal(algorithm, cs.Algorithm);
        }

        [Fact]
        public void SwitchingChecksumsOffRemembersTheAlgorithmForSwitchingOn()
        {
            IPmCCPChecksumCalculation cs = Pm.ChecksumCalculation;
            // With no algorithm chosen yet, switching checksums on selects CRC_32.
            cs.UseChecksumCalculation = true;
            Assert.Equal("CRC_32", f.Read("SelectedCSAlgorithm"));
            cs.Algorithm = CCPChecksumCalculationType.ADD_22;
            cs.UseChecksumCalculation = false;
            Assert.Equal("disabled", f.Read("SelectedCSAlgorithm"));
            Assert.False(cs.UseChecksumCalculation);
            // Switching off a second time must not overwrite the remembered ADD_22 with
            // "disabled".
            cs.UseChecksumCalculation = false;
            Assert.Equal(CCPChecksumCalculationType.ADD_22, cs.Algorithm);
            cs.UseChecksumCalculation = true;
            Assert.Equal("ADD_22", f.Read("SelectedCSAlgorithm"));
            // A device name with no matching algorithm makes the getter throw `ArgumentException`.
            f.Device.SetPropertyValue("SelectedCSAlgorithm", "CRC_8");
            Assert.Throws<ArgumentException>(() => cs.Algorithm);
        }

        [Fact]
        public void GeneralSettingsWrittenByAutomationReachTheBaseSettings()
        {
            IPmCCPGeneralSettings g = ((IPmCCPPlatform)f.Platform).GeneralSettings;
            // The automation view and the grid's base settings object are checked in both
            // directions below.
            CCPGeneralSettings grid = f.Platform.GeneralSettings;
            g.CrossRead = true;
            g.StartUnplugged = true;
            Assert.True(grid.CrossRead && grid.StartUnplugged);
            grid.StartUnplugged = false;
            Assert.False(g.StartUnplugged);
            // A behavior added to the grid's supported list must be reported by the start query,
            // while behavior 2, never added, is not reported for resume.
            grid.SupportedOnlineCalibrationBehaviors.Add((OnlineCalibrationBehavior)1);
            Assert.True(g.SupportsStartOnlineCalibrationBehavior((OnlineCalibrationBehavior)1));
            Assert.False(g.SupportsResumeOnlineCalibrationBehavior((OnlineCalibrationBehavior)2));
        }

        [Theory]
        [InlineData(true, 0x80000123u, 0x123, true)]
        [InlineData(false, 0x80000123u, 0x123, true)]
        [InlineData(true, 0x800u, 0x800, true)]
        [InlineData(false, 0x1FFFFFFFu, 0x1FFFFFFF, true)]
        [InlineData(true, 0x7FFu, 0x7FF, false)]
        [InlineData(false, 0x7FFu, 0x7FF, false)]
        public void BitThirtyOneOrAnIdentifierAboveStandardRangeTurnsExtendedOnAndIsNotStored(bool master, uint value, int stored, bool extended)
        {
            // Rows: bit 31 set in 0x80000123 stores 0x123 and turns extended on; 0x800 and
            // 0x1FFFFFFF lie above the 11-bit standard maximum 0x7FF and also turn it on; 0x7FF
            // stays standard.
            IPmCANIdentifier id = master ? Pm.MasterIdentifier : Pm.SlaveIdentifier;
            id.Value = unchecked((int)value);
            Assert.Equal(stored, f.Read(master ? "MasterIdentifier" : "SlaveIdentifier"));
            Assert.Equal(stored, id.Value);
            Assert.Equal(extended, id.Extended);
            // A later value inside standard range does not clear the extended flag.
            id.Value = 0x100;
            Assert.Equal(extended, id.Extended);
            id.Extended = !extended;
            Assert.Equal(extended ? 0 : 1, f.Read(master ? "ExtMasterID" : "ExtSlaveID"));
            // Each identifier has its own flag, so changing one never sets the other's flag.
            Assert.Equal(0, f.Read(master ? "ExtSlaveID" : "ExtMasterID"));
        }
    }
}
