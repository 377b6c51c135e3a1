/*
 * Exercises the platform through its IPmCCPPlatform automation interface: connection, measurement
 * and calibration commands with their Can… queries, data page freezing, quick start, slave
 * identification, and sub-objects refreshed when read. Several tests compare the automation view
 * with the grid-side public properties of the same objects, which can differ, as the slave
 * identification placeholder shows.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Common.Resources;
using Xunit;

namespace CCPDeviceExtension.Tests
{
    /// <summary>
    /// Platform commands and sub-objects reached through IPmCCPPlatform.
    /// </summary>
    public class PlatformAutomationTests : PlatformTest
    {
        [Fact]
        public void ConnectionMeasurementAndCalibrationFollowTheState()
        {
            var p = (IPmCCPPlatform)f.Platform;
            // While disconnected, online calibration cannot start; after Disconnect, starting
            // measurement throws COMException.
            Assert.False(p.CanStartOnlineCalibration());
            p.Connect();
            Assert.Equal(ConnectionState.dsPMConnectionStateConnected, p.ConnectionState);
            p.StartMeasurement();
            p.StartOnlineCalibration();
            // While measuring, starting again is refused and both stops are allowed.
            Assert.False(p.CanStartMeasurement());
            Assert.True(p.CanStopMeasurement());
            Assert.True(p.CanStopOnlineCalibration());
            p.StopMeasurement();
            p.Disconnect();
            Assert.Equal(ConnectionState.Disconnected, p.ConnectionState);
            Assert.False(p.CanStopOnlineCalibration());
            Assert.Throws<COMException>(() => p.StartMeasurement());
        }

        [Fact]
        public void DataPageFreezingSendsItsCommandAndAFailureSurfaces()
        {
            var p = (IPmCCPPlatform)f.Platform;
            // While disconnected, the command fails with a non-zero HRESULT and nothing reaches
            // the device; once connected, command 44510 is executed exactly once.
            COMException e = Assert.Throws<COMException>(() => p.ActivateDataPageFreezing());
            Assert.NotEqual(0, e.ErrorCode);
            Assert.Empty(f.Device.ExecutedCommands);
            p.Connect();
            p.ActivateDataPageFreezing();
            Assert.Equal(new[] { 44510 }, f.Device.ExecutedCommands);
        }

        [Fact]
        public void QuickStartAndItsPreparationSwitchEachOtherOff()
        {
            var p = (IPmCCPPlatform)f.Platform;
            // QuickStart and PrepareECUForQuickStart exclude each other: preparing sets
            // StoreDAQEnabled and clears QuickStart, and setting QuickStart again, here through
            // the grid property, clears StoreDAQEnabled.
            p.CCPSettings.QuickStart = true;
            Assert.Equal(1, f.Read("QuickStartEnabled"));
            p.PrepareECUForQuickStart();
            Assert.Equal(1, f.Read("StoreDAQEnabled"));
            Assert.False(p.CCPSettings.QuickStart);
            Assert.True(f.Platform.CCPSettings.PrepareQuickStart);
            f.Platform.CCPSettings.QuickStart = true;
            Assert.Equal(0, f.Read("StoreDAQEnabled"));
            p.CCPSettings.QuickStart = false;
            Assert.Equal(0, f.Read("QuickStartEnabled"));
        }

        [Fact]
        public void SlaveIdentificationHidesThePlaceholderFromAutomationOnly()
        {
            var p = (IPmCCPPlatform)f.Platform;
            // Automation throws while the value is still the default placeholder, which the grid
            // shows as is; once the device reports an ECU ID, automation returns it.
            Assert.Throws<COMException>(() => p.SlaveIdentification);
            Assert.Equal(CommonResources.IDS_DEFAULT_VALUE, f.Platform.SlaveIdentification);
            f.Device.SetPropertyValue("ECUID", "ECU 4711");
            Assert.Equal("ECU 4711", p.SlaveIdentification);
        }

        [Fact]
        public void InterfaceSelectionAndMemorySegmentsAreRefreshedBeforeTheyAreHandedOut()
        {
            var p = (IPmCCPPlatform)f.Platform;
            var selection = f.Platform.CANInterfaceSelectionForPropertyGrid;
            selection.OfferedChannels.AddRange(new[] { "CAN 1", "CAN 2" });
            // Reading InterfaceSelection selects the first offered channel, "CAN 1".
            Assert.Same(selection, p.InterfaceSelection);
            Assert.Equal("CAN 1", selection.CurrentChannel);
            var segments = (PmMemorySegments)p.MemorySegments;
            segments.Definitions.Add(new MemorySegment("data", 0x2000, 16));
            segments.Definitions.Add(new MemorySegment("code", 0x1000, 32));
            // Adding definitions leaves Collection empty until MemorySegments is read; after that
            // it lists code at 0x1000 before data at 0x2000.
            Assert.Empty(segments.Collection);
            Assert.Same(segments, p.MemorySegments);
            Assert.Equal(new[] { "code", "data" }, segments.Collection.ConvertAll(s => s.Name));
            Assert.Same(f.Platform.CANSettings, p.CANSettings);
        }

        [Fact]
        public void DisposeDetachesTheIdentifierChangeHandlers()
        {
            var raised = new List<string>();
            f.Platform.CCPSettings.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            var settings = (IPmCCPSettings)f.Platform.CCPSettings;
            settings.MasterIdentifier.Value = 0x100;
            settings.SlaveIdentifier.Value = 0x101;
            Assert.Equal(new[] { "MasterIdentifierForGrid", "SlaveIdentifierForGrid" }, raised);
            // After the platform is disposed, neither identifier change raises PropertyChanged, so
            // the count stays at the two events from before; PlatformTest disposes f once more
            // when the test ends.
            f.Dispose();
            settings.MasterIdentifier.Value = 0x200;
            settings.SlaveIdentifier.Extended = true;
            Assert.Equal(2, raised.Count);
        }
    }
}
