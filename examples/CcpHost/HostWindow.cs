using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;
using torneTec.ControlDesk.VariablesManagement.Interfaces;
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformObjects;
using torneTec.Visualization.PropertyGrid;

namespace CcpHost
{
    /// <summary>
    /// The host's part: creates the device and the platform, hands the device over, and shows the
    /// platform's settings, its owner-drawn rows and a tool strip with the platform commands.
    /// </summary>
    internal class HostWindow : Form
    {
        private readonly CcpDevice device;

        private readonly CCPPlatform platform;

        private readonly PropertyGrid grid = new PropertyGrid();

        private readonly Panel rows = new Panel();

        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel();

        /// <summary>
        /// Creates the window first, so that the platform is created on the UI thread with the
        /// window's synchronization context in place, then the device and the platform.
        /// </summary>
        public HostWindow()
        {
            Text = "CCP host";
            Size = new Size(1200, 980);

            // The ECU's starting status as the device reports it: CAL, DAQ and RUN sessions
            // active, CAL, DAQ and PGM offered, CAL protected.
            device = new CcpDevice();
            device.SetPropertyValue("S_StatusVal", 0x01 | 0x02 | 0x80);
            device.ResourceAvailabilityMask = 0x01 | 0x02 | 0x40;
            device.ResourceProtectionMask = 0x01;

            ServiceContainer services = new ServiceContainer();
            services.AddService(typeof(IVariablesManagement), new VariablesManagement());
            platform = new CCPPlatform();
            platform.Initialize(device, services);
            platform.PlatformConnected += (sender, e) => Console.WriteLine("Platform connected");
            platform.PlatformDisconnected += (sender, e) => Console.WriteLine("Platform disconnected");

            IPmCCPPlatform automation = platform;
            ToolStrip commands = new ToolStrip();
            commands.LayoutStyle = ToolStripLayoutStyle.Flow;
            AddCommand(commands, "Connect", automation.Connect);
            AddCommand(commands, "Disconnect", automation.Disconnect);
            AddCommand(commands, "Start measurement", automation.StartMeasurement);
            AddCommand(commands, "Stop measurement", automation.StopMeasurement);
            AddCommand(commands, "Start online calibration", automation.StartOnlineCalibration);
            AddCommand(commands, "Stop online calibration", automation.StopOnlineCalibration);
            AddCommand(commands, "Activate data page freezing", automation.ActivateDataPageFreezing);
            AddCommand(commands, "Prepare ECU for quick start", automation.PrepareECUForQuickStart);

            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Items.Add(status);

            // Added in reverse order, because docking stacks from the last control added.
            AddRow("Resources", platform);
            AddRow("ResourceProtectionStates", platform);
            AddRow("SessionStates", platform);
            AddRow("SlaveIdentifierForGrid", platform.CCPSettings);
            AddRow("MasterIdentifierForGrid", platform.CCPSettings);
            rows.Dock = DockStyle.Bottom;
            rows.Height = rows.Controls.Count * rows.Controls[0].Height;

            grid.Dock = DockStyle.Fill;
            grid.SelectedObject = platform;
            Controls.Add(grid);
            Controls.Add(rows);
            Controls.Add(commands);
            Controls.Add(statusStrip);
            ShowState();
        }

        private void AddRow(string propertyName, object selectedObject)
        {
            GridRow row = new GridRow(propertyName, selectedObject);
            row.Dock = DockStyle.Top;
            rows.Controls.Add(row);
        }

        private void AddCommand(ToolStrip commands, string text, Action command)
        {
            commands.Items.Add(text, null, (sender, e) =>
            {
                try
                {
                    command();
                    ShowState();
                }
                catch (Exception exception)
                {
                    status.Text = text + " failed: " + exception.Message;
                    Console.WriteLine(status.Text);
                }
            });
        }

        /// <summary>
        /// Shows the platform's state in the title, the status bar and on the console, and
        /// reloads the grid (expanded) and repaints the rows.
        /// </summary>
        private void ShowState()
        {
            IPmCCPPlatform automation = platform;
            status.Text = string.Format("{0}, measurement {1}, calibration {2}", automation.ConnectionState, automation.MeasurementState, automation.CalibrationState);
            Text = "CCP host - " + automation.ConnectionState;
            Console.WriteLine(status.Text);
            grid.Refresh();
            grid.ExpandAllGridItems();
            foreach (Control row in rows.Controls)
            {
                row.Invalidate();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            grid.ExpandAllGridItems();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            platform.Dispose();
            base.OnFormClosed(e);
        }
    }
}
