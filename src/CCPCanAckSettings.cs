using torneTec.PlatformManagement.Automation;
using torneTec.Visualization.PropertyGrid;
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace torneTec.PlatformObjects
{
    /// <summary>Holds CAN acknowledge specific settings</summary>
    /// <threadsafety static="false" instance="false" />
    [ComVisible(true)]
    public class CCPCanAckSettings : INotifyPropertyChanged, IPmXCPCanAckSettings
    {
        private CCPPlatform platform;
        /// <summary>Creates a new instance holding acknowledge related settings</summary>
        public CCPCanAckSettings(CCPPlatform platform)
        {
            this.platform = platform;
        }

        /// <summary>
        /// Hidden from the grid. The DependencyInvokeBinding attributes refer to it by the name
        /// "ConnectionState".
        /// </summary>
        [Browsable(false)] 
        public ConnectionState ConnectionState
        {
            get
            {
                // Any exception from the platform is reported as Disconnected instead of reaching
                // the property grid.
                ConnectionState state = ConnectionState.Disconnected;
                try
                {
                    state = this.platform.ConnectionState;
                }
                catch (Exception)
                {
                }
                return state;
            }
        }

        /// <summary>Value for en-/disabling the acknowledge message feature</summary>
        /// <value>Set to TRUE to enable acknowledge message feature, otherwise FALSE</value>
        /// <note type="important">
        /// Call this method before attempting to send, receive or process device messages (=> while devices are still disconnected).
        /// </note>
        /// <remarks>May be ignored by device after <see cref="torneTec.PlatformManagement.Automation.ICommonService.Connect">ICommonService.Connect()</see></remarks>
        [SortOrder(490)]
        [Browsable(true)]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [DisplayName("Acknowledge")]
        [Description("Lets you enable and disable acknowledge (ACK) messages. Acknowledge messages are a copy of the sent CAN messages to verify that a CAN message has been sent successfully.")]
        [DependencyMaster("463FE48C-31F6-422c-B8CB-9F5FD5C2115D")]
        public bool ACK
        {
            // The GUID in DependencyMaster must stay identical to the one in the DependencyBinding
            // on ACKTimeout, which links the two properties.
            get
            {
                object evalAck;
                var successful = this.platform.GetDevicePropertyValue("EvaluateACK", out evalAck);
                this.platform.EvalBool(successful);
                // The device stores the flag as an int, and any nonzero value reads as enabled.
                return (int)evalAck != 0;
            }

            set
            {
                // The device state is checked before anything is written.
                this.platform.CheckDeviceStateDisconnected();
                int evalAck = value ? 1 : 0;
                var successful = this.platform.SetDevicePropertyValue("EvaluateACK", evalAck);
                this.platform.EvalBool(successful);
                // The event is raised only after the write and its result check.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ACK"));
                }
            }
        }

        /// <summary>Value for time to wait for ACK message after copied a CAN message into send buffer [ms]</summary>
        /// <value>Set the timeout time in ms.</value>
        /// <note type="important">
        /// Call this method before attempting to send, receive or process device messages (=> while devices are still disconnected).
        /// </note>
        /// <remarks>May be ignored by device after <see cref="torneTec.PlatformManagement.Automation.ICommonService.Connect">ICommonService.Connect()</see></remarks>
        [SortOrder(489)]
        [Browsable(true)]
        [DisplayName("Acknowledge timeout")]
        [Description("The time to wait for an ACK message after a CAN message had been copied into the send buffer.")]
        [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
        [DependencyBinding("463FE48C-31F6-422c-B8CB-9F5FD5C2115D", true)]
        [Unit("ms")]
        public int ACKTimeout
        {
            get
            {
                object timeout;
                var successful = this.platform.GetDevicePropertyValue("ACKTimeout", out timeout);
                this.platform.EvalBool(successful);
                // The device value is 10000 times the millisecond value. For example, 500000 reads
                // as 50, and 505000 also truncates to 50.
                return ((int)timeout / 10000);
            }

            set
            {
                this.platform.CheckDeviceStateDisconnected();
                // For example, 50 ms is stored as 500000. Values above 214748 ms exceed
                // int.MaxValue after scaling.
                int timeout = value * 10000;
                var successful = this.platform.SetDevicePropertyValue("ACKTimeout", timeout);
                this.platform.EvalBool(successful);
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ACKTimeout"));
                }
            }
        }

        /// <summary>
        /// Implements the PropertyChanged interface
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
