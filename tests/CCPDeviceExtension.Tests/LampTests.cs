using torneTec.PlatformObjects;
using Xunit;

namespace CCPDeviceExtension.Tests
{
    public class LampTests
    {
        [Fact]
        public void SessionStateLabelsComeFromTheEmbeddedResources()
        {
            using (var f = new PlatformFixture())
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
        }
    }
}
