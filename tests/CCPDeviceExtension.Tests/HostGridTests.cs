using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using torneTec.PlatformManagement.Automation;
using torneTec.Visualization.PropertyGrid;
using Xunit;

namespace CCPDeviceExtension.Tests
{
    /// <summary>
    /// The start, the grid texts, the CAN identifier cell and its editor, with the cells on the
    /// stand-in grid row as the host shows them.
    /// </summary>
    public class HostGridTests
    {
        // The row is 400 wide: the cell spans 160..400, its value half 160..280, its box 280..400.
        private static readonly MouseEventArgs OnBox = new MouseEventArgs(MouseButtons.Left, 1, 300, 5, 0);

        private static readonly MouseEventArgs OnValue = new MouseEventArgs(MouseButtons.Left, 1, 200, 5, 0);

        [Fact]
        public void TheJoinedPlatformReadsBackThroughAutomationWhatItsGridObjectWrote()
        {
            using (var f = new PlatformFixture())
            {
                f.Platform.GeneralSettings.CrossRead = true;
                f.Platform.CCPSettings.StationAddress = 0x42;

                IPmCCPPlatform automation = f.Platform;
                Assert.True(automation.GeneralSettings.CrossRead);
                Assert.Equal(0x42, automation.CCPSettings.StationAddress);
            }
        }

        [Fact]
        public void TheGridShowsNamesAndCategoriesFromTheProjectsResources()
        {
            using (var f = new PlatformFixture())
            {
                Assert.Equal("CCP Settings", TypeDescriptor.GetProperties(f.Platform)["CCPSettings"].Category);
                Assert.Equal("Master CAN ID", TypeDescriptor.GetProperties(f.Platform.CCPSettings)["MasterIdentifierForGrid"].DisplayName);
            }
        }

        [Fact]
        public void SpaceAndAClickOnTheBoxToggleExtendedUnlessTheRowIsReadOnly()
        {
            using (var f = new PlatformFixture())
            using (var row = new GridRow("MasterIdentifierForGrid", f.Platform.CCPSettings) { Width = 400 })
            {
                row.CellContent.OnKeyDown(new KeyEventArgs(Keys.Space));
                Assert.Equal(1, f.Read("ExtMasterID"));

                Click(row, OnBox);
                Assert.Equal(0, f.Read("ExtMasterID"));

                // Connected, the row is read-only by its dependency on ConnectionState.
                ((IPmCCPPlatform)f.Platform).Connect();
                Click(row, OnBox);
                row.CellContent.OnKeyDown(new KeyEventArgs(Keys.Space));
                Assert.Equal(0, f.Read("ExtMasterID"));
            }
        }

        [Fact]
        public void AnIdentifierChangeFromAutomationRepaintsTheCellWhenExtendedStaysTheSame()
        {
            using (var f = new PlatformFixture())
            using (var row = new GridRow("MasterIdentifierForGrid", f.Platform.CCPSettings) { Width = 400 })
            {
                row.CreateControl();
                int repaints = 0;
                row.Invalidated += (sender, e) => repaints++;

                ((IPmCCPPlatform)f.Platform).CCPSettings.MasterIdentifier.Value = 0x123;

                Assert.NotEqual(0, repaints);
            }
        }

        [Theory]
        [InlineData("7FF\r", 0x7FF, 0)]
        [InlineData("1ABCDE\r", 0x1ABCDE, 1)]
        [InlineData("7FF\u001b", 0x7E0, 0)]
        [InlineData("7G\r", 0x7, 0)]
        [InlineData("7!F\r", 0x7F, 0)]
        public void TheEditorTakesHexDigitsWritesOnEnterAndDropsOnEscape(string typed, int identifier, int extended)
        {
            using (var f = new PlatformFixture())
            using (var row = new GridRow("MasterIdentifierForGrid", f.Platform.CCPSettings) { Width = 400 })
            {
                Click(row, OnValue);
                TextBox valueBox = (TextBox)row.Editor.Controls[0];
                foreach (char key in typed)
                {
                    Press(valueBox, key);
                }

                Assert.Null(row.Editor);
                Assert.Equal(identifier, f.Read("MasterIdentifier"));
                Assert.Equal(extended, f.Read("ExtMasterID"));
            }
        }

        private static void Click(GridRow row, MouseEventArgs at)
        {
            row.CellContent.OnMouseDown(at);
            row.CellContent.OnMouseUp(at);
        }

        /// <summary>
        /// One keystroke as Windows delivers it to the focused text box: KeyDown, then for a
        /// character key KeyPress, and the character is typed unless a handler took it. Mono's
        /// SendKeys only reaches the window manager's active window, and Xvfb has none, so the
        /// protected handlers are called directly. '!' is typed as Shift+1.
        /// </summary>
        private static void Press(TextBox box, char typed)
        {
            var down = new KeyEventArgs(typed == '!' ? Keys.Shift | Keys.D1 : (Keys)typed);
            Raise(box, "OnKeyDown", down);
            if (!box.IsDisposed && typed > ' ')
            {
                var press = new KeyPressEventArgs(typed);
                Raise(box, "OnKeyPress", press);
                if (!press.Handled)
                {
                    box.SelectedText = press.KeyChar.ToString();
                }
            }
        }

        private static void Raise(Control target, string handler, object args)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new[] { args });
        }
    }
}
