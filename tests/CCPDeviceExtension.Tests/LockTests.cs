/*
 * Checks when settings written through automation are refused. A host-wide lock is published as
 * AppDomain data under ConfigurationAllowed: an object array of false and a reason string refuses
 * every write with that reason, and any other shape lets writes through. A connected platform
 * refuses settings writes with COMException, apart from CyclicStatusDetection when the
 * EnableEnhancedSet configuration value is 1. Because AppDomain data is process-wide, the class
 * joins a shared xUnit collection, so its tests do not run in parallel with others in that
 * collection. Each test also resets the value in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects.Common;
using Xunit;

namespace CCPDeviceExtension.Tests
{
    /// <summary>
    /// The configuration lock the host publishes and the lock of a connected platform.
    /// </summary>
    [Collection(ProcessWideState.Name)]
    public class LockTests : PlatformTest
    {
        private const string ConfigurationAllowed = "torneTec.PlatformManagement.Automation.ConfigurationAllowed";

        /// <summary>
        /// Lock data that does not refuse: missing, allowing, without a reason or of another shape.
        /// </summary>
        public static IEnumerable<object[]> OtherShapes()
        {
            // Covers null, an allowing flag, a missing reason, arrays one element too short or too
            // long, the string "false" instead of a bool, and a bare string.
            yield return new object[] { null };
            yield return new object[] { new object[] { true, "reason" } };
            yield return new object[] { new object[] { false, null } };
            yield return new object[] { new object[] { false } };
            yield return new object[] { new object[] { false, "reason", "more" } };
            yield return new object[] { new object[] { "false", "reason" } };
            yield return new object[] { "reason" };
        }

        [Fact]
        public void ConfigurationLockRefusesEveryAutomationWriteWithTheHostsReason()
        {
            int deviceWrites = 0;
            f.Device.PropertyValueChanged += name => deviceWrites++;
            List<Action> writes = Setting.AutomationWrites(f.Platform);
            // The reflection helper must find 43 writable IPm… properties across the sub-objects.
            Assert.Equal(43, writes.Count);
            try
            {
                AppDomain.CurrentDomain.SetData(ConfigurationAllowed, new object[] { false, "measurement running" });
                foreach (Action write in writes)
                {
                    // Each refused write throws InvalidOperationException whose message is the
                    // host's reason verbatim, and none reaches the device.
                    Assert.Equal("measurement running", Assert.Throws<InvalidOperationException>(write).Message);
                }
            }
            finally
            {
                AppDomain.CurrentDomain.SetData(ConfigurationAllowed, null);
            }
            Assert.Equal(0, deviceWrites);
        }

        [Theory]
        [MemberData(nameof(OtherShapes))]
        public void OtherShapesOfTheLockDataLetAutomationWritesThrough(object data)
        {
            int deviceWrites = 0;
            // These two device values are written before the handler is attached, so they are not
            // counted.
            f.Device.SetPropertyValue("ReadXCPSettingsFromECU", 1);
            f.Device.SetPropertyValue("ReadXCPSettingsFromA2L", 1);
            f.Device.PropertyValueChanged += name => deviceWrites++;
            try
            {
                AppDomain.CurrentDomain.SetData(ConfigurationAllowed, data);
                Setting.AutomationWrites(f.Platform).ForEach(write => write());
            }
            finally
            {
                AppDomain.CurrentDomain.SetData(ConfigurationAllowed, null);
            }
            // With the lock not refusing, the 43 writes cause 31 device property changes.
            Assert.Equal(31, deviceWrites);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void ConnectedPlatformRefusesSettingsUnlessEnhancedSetLiftsItForCyclicStatusDetection(int enhancedSet)
        {
            var p = (IPmCCPPlatform)f.Platform;
            var config = ConfigurationAccess.CreateInstance();
            p.Connect();
            try
            {
                config.WriteInt32("Platforms\\XCPonCAN", "EnableEnhancedSet", enhancedSet);
                List<Action> writes = Setting.AutomationWrites(f.Platform);
                // While connected, 31 writes fail with COMException, or 30 when EnableEnhancedSet
                // is 1; the grid-side ACK setter is refused as well.
                Assert.Equal(31 - enhancedSet, writes.FindAll(write => Record.Exception(write) is COMException).Count);
                Assert.Throws<COMException>(() => f.Platform.CCPSettings.CANAcknowledge.ACK = true);
                Action cyclic = () => p.CCPSettings.Advanced.CyclicStatusDetection = true;
                Assert.Equal(enhancedSet == 0, Record.Exception(cyclic) is COMException);
                // GetStatusEnabled ends up equal to enhancedSet, so the lifted write reached the
                // device and the refused one did not.
                Assert.Equal(enhancedSet, f.Read("GetStatusEnabled"));
            }
            finally
            {
                // Writes 0 back so later tests do not inherit the lifted restriction.
                config.WriteInt32("Platforms\\XCPonCAN", "EnableEnhancedSet", 0);
            }
        }
    }
}
