/*
 * Reports the protection state of three resources, CAL, DAQ and PGM, of the device held by a
 * CCPPlatform, both to automation clients and to a property grid LED display. Each explicit
 * IPmCCPResourceProtectionStates getter either hands a call to itself to m_STAInvoker or, inside
 * an AutomationFlag scope, reads the matching public property. Each public property queries the
 * device again on every read, so nothing is cached and every value is current at the moment of the
 * call. The ILedDisplay members address the same three properties as indexes 0, 1 and 2 and turn
 * each value into a color and a localized name.
 */
using System;
using System.Runtime.InteropServices;

using torneTec.PlatformObjects;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.Automation;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;

namespace torneTec.PlatformObjects
{
    /// <summary>
    /// Provides methods and properties for retrieving the protection state
    /// of MCD CCP resources for a platform.
    /// </summary>
    [Guid("ABFFC9D0-CF37-4E4C-A768-932BC952DC30")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(torneTec.PlatformManagement.Automation.IPmCCPResourceProtectionStates))]
    public class CCPResourceProtectionStates : torneTec.PlatformManagement.Automation.IPmCCPResourceProtectionStates, torneTec.Visualization.PropertyGrid.ILedDisplay
    {
        /// <summary>
        /// One invoker per object, shared by all three interface getters; its InvokeRequired answer
        /// decides on each call whether the getter routes itself through Call or reads directly.
        /// </summary>
        private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();
        //The platform
        private CCPPlatform platform;

        /// <summary>
        /// Only the platform reference is stored and the device is looked up through
        /// platform.Device on every read, so a null platform is not caught here and fails only at
        /// the first property read with a NullReferenceException.
        /// </summary>
        public CCPResourceProtectionStates(CCPPlatform platform)
        {
            this.platform = platform;
        }

        #region IPmCCPResourceProtectionStates Members

        ECUStateFlag torneTec.PlatformManagement.Automation.IPmCCPResourceProtectionStates.CAL
        {
            get
            {
                // The delegate re-enters this same interface getter through the cast, so the
                // direct read below is reached only on a pass where InvokeRequired is false;
                // whatever Call returns is passed straight back to the caller.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> delCall = delegate() { return ((IPmCCPResourceProtectionStates)this).CAL; };
                    return m_STAInvoker.Call<ECUStateFlag>(delCall);
                }

                // The unqualified CAL binds to the public class property, not to this explicit
                // implementation, so there is no recursion; the AutomationFlag object is disposed
                // when the block exits, after the device read has returned or thrown.
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return CAL;
                }
            }
        }

        ECUStateFlag torneTec.PlatformManagement.Automation.IPmCCPResourceProtectionStates.DAQ
        {
            get
            {
                // Same routing and flag scope as the CAL getter, applied to the data acquisition
                // state.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> delCall = delegate() { return ((IPmCCPResourceProtectionStates)this).DAQ; };
                    return m_STAInvoker.Call<ECUStateFlag>(delCall);
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return DAQ;
                }
            }
        }

        ECUStateFlag torneTec.PlatformManagement.Automation.IPmCCPResourceProtectionStates.PGM
        {
            get
            {
                // Same routing and flag scope as the CAL getter, applied to the program state.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> delCall = delegate() { return ((IPmCCPResourceProtectionStates)this).PGM; };
                    return m_STAInvoker.Call<ECUStateFlag>(delCall);
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return PGM;
                }
            }
        }

        #endregion

        #region PropertyGrid related

        /// <summary>
        /// The protection state of the I/O controller calibration resource.
        /// </summary>
        /// <seealso cref="PlatformManagement.Automation.ECUStateFlag">Possible values</seealso>
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayNameAttribute("RESOURCE_CAL_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescriptionAttribute("RESOURCE_CAL_descr_protectectionstate", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.HelpID(50360338)]
        [torneTec.Visualization.PropertyGrid.SortOrder(-1)]
        public torneTec.PlatformManagement.Automation.ECUStateFlag CAL
        {
            get
            {
                // Casting the device to ICcpPlatformBase throws InvalidCastException if the device
                // does not implement it; the raw result is cast to ECUStateFlag without a range
                // check, so a value with no named member reaches the gray default in GetLedColor.
                return (ECUStateFlag)((ICcpPlatformBase)this.platform.Device).RsrcCALProtected();
            }
        }

        /// <summary>
        /// The protection state of the I/O controller data acquisition resource.
        /// </summary>
        /// <seealso cref="PlatformManagement.Automation.ECUStateFlag">Possible values</seealso>
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayNameAttribute("RESOURCE_DAQ_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescriptionAttribute("RESOURCE_DAQ_descr_protectectionstate", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.HelpID(50360339)]
        [torneTec.Visualization.PropertyGrid.SortOrder(-3)]
        public torneTec.PlatformManagement.Automation.ECUStateFlag DAQ
        {
            get
            {
                // Reads the data acquisition protection state directly from the device, with the
                // same cast rules as CAL.
                return (ECUStateFlag)((ICcpPlatformBase)this.platform.Device).RsrcDAQProtected();
            }
        }

        /// <summary>
        /// The protection state of the I/O controller program resource.
        /// </summary>
        /// <seealso cref="PlatformManagement.Automation.ECUStateFlag">Possible values</seealso>
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayNameAttribute("RESOURCE_PGM_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescriptionAttribute("RESOURCE_PGM_descr_protectectionstate", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.HelpID(50360340)]
        [torneTec.Visualization.PropertyGrid.SortOrder(-6)]
        public torneTec.PlatformManagement.Automation.ECUStateFlag PGM
        {
            get
            {
                // Reads the program protection state directly from the device, with the same cast
                // rules as CAL.
                return (ECUStateFlag)((ICcpPlatformBase)this.platform.Device).RsrcPGMProtected();
            }
        }

        /// <summary>
        /// Number of Elements
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int Count
        {
            get
            {
                // Must match the cases 0 to 2 in GetColor and GetString; an index outside that
                // range yields gray and an empty string instead of an exception.
                return 3;
            }
        }

        /// <summary>
        /// Returns the Color for the given Element
        /// </summary>
        /// <param name="index">Index of element</param>
        /// <returns>The Color</returns>
        public System.Drawing.Color GetColor(int index)
        {
            // Each call queries the device again, so drawing all three LEDs costs three device
            // reads; for example, index 1 reads DAQ and, when it is ECU_FLAG_DISABLED, returns
            // green.
            switch (index)
            {
                case 0:
                    return GetLedColor(CAL);
                case 1:
                    return GetLedColor(DAQ);
                case 2:
                    return GetLedColor(PGM);
                default:
                    return System.Drawing.Color.Gray;
            }
        }

        /// <summary>
        /// Returns the display Strings for the given Element
        /// </summary>
        /// <param name="index">Index of the Element</param>
        /// <returns>The display string</returns>
        public string GetString(int index)
        {
            // Uses the same resource names as the display-name attributes on the properties, so
            // each LED label matches its property grid row.
            switch (index)
            {
                case 0:
                    return torneTec.PlatformObjects.Properties.Resources.RESOURCE_CAL_name;
                case 1:
                    return torneTec.PlatformObjects.Properties.Resources.RESOURCE_DAQ_name;
                case 2:
                    return torneTec.PlatformObjects.Properties.Resources.RESOURCE_PGM_name;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Helper method, returns the matching Element Colors for a given value, used as backcolor in the picturebox
        /// </summary>
        /// <param name="value">LED value</param>
        /// <returns>Color for the given value</returns>
        private System.Drawing.Color GetLedColor(torneTec.PlatformManagement.Automation.ECUStateFlag value)
        {
            // A state reported as enabled by the Rsrc...Protected calls shows red and disabled
            // shows green; CCPResources.cs uses the reverse mapping for availability, so the two
            // helpers are not interchangeable.
            switch (value)
            {
                case PlatformManagement.Automation.ECUStateFlag.ECU_FLAG_ENABLED:
                    return System.Drawing.Color.Red;
                case PlatformManagement.Automation.ECUStateFlag.ECU_FLAG_DISABLED:
                    return System.Drawing.Color.Green;
                default:
                    return System.Drawing.Color.Gray;
            }
        }
		

        /// <summary>
        /// Both layout members return the Default enumeration values, so this display asks for no
        /// specific alignment or image placement.
        /// </summary>
        public torneTec.Visualization.PropertyGrid.CellAlignment CellAlignment
        {
            get { return torneTec.Visualization.PropertyGrid.CellAlignment.Default; }
        }

        public torneTec.Visualization.PropertyGrid.ImageTextRelation ImageTextRelation
        {
            get { return torneTec.Visualization.PropertyGrid.ImageTextRelation.Default; }
        }

        #endregion
    }
}
