/*
 * Checks the three lamp groups the platform shows for ECU state: session states, resources and
 * resource protection, each read as a list of colour names through Colours. The tests drive the
 * lamps by writing the device's status value and its availability and protection masks. They check
 * both the colours and the ECUStateFlag values that automation reads through IPmCCPPlatform.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects;
using torneTec.Visualization.PropertyGrid;
using Xunit;

namespace CCPDeviceExtension.Tests
{
    /// <summary>
    /// The ECU state lamps: session states, resource protection and resources.
    /// </summary>
    public class LampTests : PlatformTest
    {
        private static string[] Colours(ILedDisplay lamps)
        {
            // Reads each lamp's colour by index and keeps only its name, so "Green", "Red" or
            // "Gray" compare as strings.
            return Enumerable.Range(0, lamps.Count).Select(i => lamps.GetColor(i).Name).ToArray();
        }

        [Fact]
        public void SessionStateLabelsComeFromTheEmbeddedResources()
        {
            CCPSessionStates states = f.Platform.SessionStates;
            Assert.Equal(5, states.Count);
            for (int i = 0; i < states.Count; i++)
            {
                Assert.False(string.IsNullOrEmpty(states.GetString(i)));
            }
            Assert.Equal("CAL", states.GetString(0));
            Assert.Equal("DAQ", states.GetString(1));
        }

        [Fact]
        public void LampsFollowTheStatusBitsAndAStatusChangeNotifiesAllThree()
        {
            var raised = new List<string>();
            f.Platform.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            f.Platform.Connect();
            // After connecting, writing 0x81 must raise the three lamp properties in this order
            // and light session lamps 0 and 2 green and the other three red.
            f.Device.SetPropertyValue("S_StatusVal", 0x01 | 0x80);
            Assert.Equal(new[] { "SessionStates", "ResourceProtectionStates", "Resources" }, raised);
            Assert.Equal(new[] { "Green", "Red", "Green", "Red", "Red" }, Colours(f.Platform.SessionStates));
            // The masks are set directly on the device; with availability 0x41 and protection
            // 0x02, both three-lamp groups must read green, red, green.
            f.Device.ResourceAvailabilityMask = 0x01 | 0x40;
            f.Device.ResourceProtectionMask = 0x02;
            Assert.Equal(new[] { "Green", "Red", "Green" }, Colours(f.Platform.Resources));
            Assert.Equal(new[] { "Green", "Red", "Green" }, Colours(f.Platform.ResourceProtectionStates));
        }

        [Theory]
        [InlineData(true, 0xC7, ECUStateFlag.ECU_yes, "Green", ECUStateFlag.ECU_FLAG_ENABLED, "Green", "Red")]
        [InlineData(true, 0x00, ECUStateFlag.ECU_no, "Red", ECUStateFlag.ECU_FLAG_DISABLED, "Red", "Green")]
        [InlineData(false, 0xC7, (ECUStateFlag)(-1), "Gray", ECUStateFlag.ECU_FLAG_ENABLED, "Green", "Red")]
        public void LampColourFollowsEachFlagValue(bool connected, int bits, ECUStateFlag session, string sessionColour, ECUStateFlag resource, string available, string protectedColour)
        {
            // The same bits go into the status value and both masks. With 0xC7 every flag reads
            // enabled and with 0x00 disabled. When disconnected, the session flags read -1 and
            // show gray whatever the bits, while the resource flags still follow the masks.
            // Protection lamps show the opposite colour, red when enabled.
            if (connected)
            {
                f.Platform.Connect();
            }
            f.Device.SetPropertyValue("S_StatusVal", bits);
            f.Device.ResourceAvailabilityMask = bits;
            f.Device.ResourceProtectionMask = bits;
            var p = (IPmCCPPlatform)f.Platform;
            Assert.All(new[] { p.SessionStates.CAL, p.SessionStates.DAQ, p.SessionStates.RUN, p.SessionStates.RESUME, p.SessionStates.STORE }, x => Assert.Equal(session, x));
            Assert.All(new[] { p.Resources.CAL, p.Resources.DAQ, p.Resources.PGM, p.ResourceProtectionStates.CAL, p.ResourceProtectionStates.DAQ, p.ResourceProtectionStates.PGM }, x => Assert.Equal(resource, x));
            Assert.All(Colours(f.Platform.SessionStates), c => Assert.Equal(sessionColour, c));
            Assert.All(Colours(f.Platform.Resources), c => Assert.Equal(available, c));
            Assert.All(Colours(f.Platform.ResourceProtectionStates), c => Assert.Equal(protectedColour, c));
        }
    }
}
