/*
 * Reports five ECU session state flags of a CCP platform (CAL, DAQ, RESUME, RUN and STORE), each
 * read from the platform's device through ICcpPlatformBase on every access, with nothing cached.
 * The public read-only properties serve the property grid. The explicit IPmCCPSessionStates
 * getters are automation entry points that re-dispatch through an STAInvoker when it asks for
 * that, then read the same properties inside an AutomationFlag scope. The ILedDisplay members show
 * the same flags as a row of five LEDs, turning each flag into green, red or gray and pairing it
 * by index with a label from the resources.
 */
using System;
using System.Drawing;

using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;
using torneTec.PlatformManagement.Automation;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// ECU states.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("853F5E80-68AB-47B7-AB58-9B9C9292BA69")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.ComDefaultInterface(typeof(torneTec.PlatformManagement.Automation.IPmCCPSessionStates))]
    public class CCPSessionStates : IPmCCPSessionStates, ILedDisplay
    {
        #region Constructor

        /// <summary>
        /// One invoker per instance; it decides whether an automation getter must re-dispatch
        /// itself before reading the device.
        /// </summary>
        private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();

        /// <summary>
        /// Parent platform set by the constructor, with no null check; every state property reads
        /// platform.Device through it.
        /// </summary>
        CCPPlatform platform;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="platform">Parent <see cref="CCPPlatform"/> device extension object</param>
        public CCPSessionStates(CCPPlatform platform)
        {
            this.platform = platform;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// ECU state after switching on calibration functions.
        /// </summary>

        [LocalizableDisplayName("ECUSTATE_CAL_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("ECUSTATE_CAL_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]

        [SortOrder(-6)]

        [HelpID(50360341)]
        public ECUStateFlag CAL
        {
            get
            {
                // Each read goes to the device. The cast to ICcpPlatformBase throws
                // InvalidCastException if the device lacks that interface, and the enum cast does
                // not check that the value is a named ECUStateFlag member, so unexpected values
                // reach callers unchanged and GetLedColor shows them as gray.
                return (ECUStateFlag)((ICcpPlatformBase)platform.Device).EcuStateCal();
            }
        }

        /// <summary>
        /// ECU state after switching on measurement functions.
        /// </summary>

        [LocalizableDisplayName("ECUSTATE_DAQ_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("ECUSTATE_DAQ_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]

        [SortOrder(-12)]

        [HelpID(50360344)]
        public ECUStateFlag DAQ
        {
            get
            {
                // Same live read as CAL, through EcuStateDaq.
                return (ECUStateFlag)((ICcpPlatformBase)platform.Device).EcuStateDaq();
            }
        }

        /// <summary>
        /// ECU state after sending the ECU resume command.
        /// </summary>

        [LocalizableDisplayName("ECUSTATE_RESUME_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("ECUSTATE_RESUME_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]

        [SortOrder(-18)]

        [HelpID(50360345)]
        public ECUStateFlag RESUME
        {
            // The SortOrder values step by 6 from -6 to -30 and list RESUME before RUN, while the
            // LED indices in GetColor and GetString put RUN before RESUME.
            get
            {
                return (ECUStateFlag)((ICcpPlatformBase)platform.Device).EcuStateResume();
            }
        }

        /// <summary>
        /// ECU state after sending the ECU run command.
        /// </summary>

        [LocalizableDisplayName("ECUSTATE_RUN_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("ECUSTATE_RUN_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]

        [SortOrder(-24)]

        [HelpID(50360346)]
        public ECUStateFlag RUN
        {
            get
            {
                // Same live read through EcuStateRun; nothing is stored between calls, so two
                // reads can differ.
                return (ECUStateFlag)((ICcpPlatformBase)platform.Device).EcuStateRun();
            }
        }

        /// <summary>
        /// ECU state after sending the ECU store command.
        /// </summary>

        [LocalizableDisplayName("ECUSTATE_STORE_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [LocalizableDescription("ECUSTATE_STORE_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]

        [SortOrder(-30)]

        [HelpID(50360384)]
        public ECUStateFlag STORE
        {
            get
            {
                // Same live read through EcuStateStore.
                return (ECUStateFlag)((ICcpPlatformBase)platform.Device).EcuStateStore();
            }
        }

        #endregion

        #region IPmCCPSessionStates Members

        ECUStateFlag IPmCCPSessionStates.CAL
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // The delegate is bound by name to this accessor, get_CAL, so
                    // m_STAInvoker.Call runs it again and its result is returned. CreateDelegate
                    // throws ArgumentException if that name stops matching after a rename.
                    STAInvoker.STACallWrapper<ECUStateFlag> operation = System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ECUStateFlag>), this,
                        "torneTec.PlatformManagement.Automation.IPmCCPSessionStates.get_CAL") as STAInvoker.STACallWrapper<ECUStateFlag>;

                    return m_STAInvoker.Call(operation);
                }

                // Otherwise the public CAL getter runs inside an AutomationFlag(true) scope. These
                // members are read-only, so no configuration lock is checked, unlike the
                // seed-and-key setters.
                using (new AutomationFlag(true))
                {
                    return this.CAL;
                }
            }
        }

        ECUStateFlag IPmCCPSessionStates.DAQ
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same self-dispatch, bound by name to get_DAQ.
                    STAInvoker.STACallWrapper<ECUStateFlag> operation = System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ECUStateFlag>), this,
                        "torneTec.PlatformManagement.Automation.IPmCCPSessionStates.get_DAQ") as STAInvoker.STACallWrapper<ECUStateFlag>;

                    return m_STAInvoker.Call(operation);
                }

                using (new AutomationFlag(true))
                {
                    return this.DAQ;
                }
            }
        }

        ECUStateFlag IPmCCPSessionStates.RESUME
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same self-dispatch, bound by name to get_RESUME.
                    STAInvoker.STACallWrapper<ECUStateFlag> operation = System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ECUStateFlag>), this,
                        "torneTec.PlatformManagement.Automation.IPmCCPSessionStates.get_RESUME") as STAInvoker.STACallWrapper<ECUStateFlag>;

                    return m_STAInvoker.Call(operation);
                }

                using (new AutomationFlag(true))
                {
                    return this.RESUME;
                }
            }
        }

        ECUStateFlag IPmCCPSessionStates.RUN
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same self-dispatch, bound by name to get_RUN.
                    STAInvoker.STACallWrapper<ECUStateFlag> operation = System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ECUStateFlag>), this,
                        "torneTec.PlatformManagement.Automation.IPmCCPSessionStates.get_RUN") as STAInvoker.STACallWrapper<ECUStateFlag>;

                    return m_STAInvoker.Call(operation);
                }

                using (new AutomationFlag(true))
                {
                    return this.RUN;
                }
            }
        }

        ECUStateFlag IPmCCPSessionStates.STORE
        {
            get
            {
                if (m_STAInvoker.InvokeRequired)
                {
                    // Same self-dispatch, bound by name to get_STORE.
                    STAInvoker.STACallWrapper<ECUStateFlag> operation = System.Delegate.CreateDelegate(typeof(STAInvoker.STACallWrapper<ECUStateFlag>), this,
                        "torneTec.PlatformManagement.Automation.IPmCCPSessionStates.get_STORE") as STAInvoker.STACallWrapper<ECUStateFlag>;

                    return m_STAInvoker.Call(operation);
                }

                using (new AutomationFlag(true))
                {
                    return this.STORE;
                }
            }
        }              

        #endregion

        #region ILedDisplay Members

        /// <summary>
        /// Number of visible LEDs
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int Count
        {
            get
            {
                // Fixed at 5, matching cases 0 to 4 in GetColor and GetString; changing the count
                // without changing those switches gives gray, unlabeled LEDs or LEDs that never
                // show.
                return 5;
            }
        }
        /// <summary>
        /// Gets the color of the LED
        /// </summary>
        /// <param name="index">LED index</param>
        /// <returns><see cref="Color"/></returns>
        public Color GetColor(int index)
        {
            // Index order is 0 CAL, 1 DAQ, 2 RUN, 3 RESUME and 4 STORE, the same order GetString
            // uses, so the color and the label for one index describe the same flag. Each call
            // reads the device afresh through the public property, without the STAInvoker or the
            // AutomationFlag. Any other index, such as -1 or 5, gives gray.
            switch (index)
            {
                case 0:
                    return GetLedColor(CAL);
                case 1:
                    return GetLedColor(DAQ);
                case 2:
                    return GetLedColor(RUN);
                case 3:
                    return GetLedColor(RESUME);
                case 4:
                    return GetLedColor(STORE);
                default:
                    return Color.Gray;
            }
        }
        /// <summary>
        /// Get the text label of a LED
        /// </summary>
        /// <param name="index">LED index</param>
        /// <returns>String</returns>
        public string GetString(int index)
        {
            // Labels follow the color order index by index, and an out-of-range index gives an
            // empty string.
            switch (index)
            {
                case 0:
                    return Properties.Resources.ECUSTATE_CAL_name;
                case 1:
                    return Properties.Resources.ECUSTATE_DAQ_name;
                case 2:
                    return Properties.Resources.ECUSTATE_RUN_name;
                case 3:
                    return Properties.Resources.ECUSTATE_RESUME_name;
                case 4:
                    return Properties.Resources.ECUSTATE_STORE_name;
                default:
                    return string.Empty;
            }
        }

        private Color GetLedColor(ECUStateFlag value)
        {
            // ECU_yes becomes green and ECU_no red; every other value becomes the same gray as an
            // out-of-range index, so a gray LED does not tell those cases apart.
            switch (value)
            {
                case ECUStateFlag.ECU_yes:
                    return Color.Green;
                case ECUStateFlag.ECU_no:
                    return Color.Red;
                default:
                    return Color.Gray;
            }
        }


        /// <summary>
        /// Alignment of the LED within the grid cell
        /// </summary>
        /// <remarks>
        /// Valid values: <see cref="CellAlignment"/>
        /// </remarks>
        public CellAlignment CellAlignment
        {
            get
            {
                // A fixed left alignment; nothing in this class changes it.
                return torneTec.Visualization.PropertyGrid.CellAlignment.Left;
            }
        }
        /// <summary>
        /// Spatial relation between LED and text
        /// </summary>
        /// <remarks>
        /// Valid values: <see cref="ImageTextRelation"/>
        /// </remarks>
        public ImageTextRelation ImageTextRelation
        {
            get
            {
                // A fixed layout that puts each LED to the left of its label text.
                return torneTec.Visualization.PropertyGrid.ImageTextRelation.ImageLeftOfText;
            }
        }

        #endregion
    }
}
