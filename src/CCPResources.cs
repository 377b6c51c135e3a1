/*
 * Reports whether three resources, CAL, DAQ and PGM, of the device held by a CCPPlatform are
 * available, both to automation clients and to a property grid LED display. Each explicit
 * IPmCCPResources getter either hands a call to itself to m_STAInvoker or, inside an
 * AutomationFlag scope, reads the matching public property. Each public property queries the
 * device again on every read, with no caching. The ILedDisplay members address the same three
 * properties as indexes 0, 1 and 2 and turn each value into a color and a localized name.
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
    /// Provides methods and properties for retrieving the availability
    /// of MCD CCP resources for a platform.
    /// </summary>
    [Guid("1C94F106-F95F-4172-8295-3CF59A113869")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(torneTec.PlatformManagement.Automation.IPmCCPResources))]
    public class CCPResources : torneTec.PlatformManagement.Automation.IPmCCPResources, torneTec.Visualization.PropertyGrid.ILedDisplay
    {
        /// <summary>
        /// One invoker per object, shared by all three interface getters; its InvokeRequired answer
        /// decides on each call whether a getter routes itself through Call or reads directly.
        /// </summary>
        private torneTec.Common.Automation.STAInvoker m_STAInvoker = new torneTec.Common.Automation.STAInvoker();
        //The platform
        private CCPPlatform platform;

        #region IPmCCPResources Members

        ECUStateFlag torneTec.PlatformManagement.Automation.IPmCCPResources.CAL
        {
            get
            {
                // The delegate re-enters this same interface getter through the IPmCCPResources
                // cast, so the direct read is reached only on a pass where InvokeRequired is
                // false; the result of Call is returned unchanged.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> delCall = delegate() { return ((IPmCCPResources)this).CAL; };
                    return m_STAInvoker.Call<ECUStateFlag>(delCall);
                }

                // The unqualified CAL resolves to the public class property rather than this
                // explicit implementation, so there is no recursion; the flag object is disposed
                // when the block exits, whether the read returns or throws.
                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return CAL;
                }
            }
        }

        ECUStateFlag torneTec.PlatformManagement.Automation.IPmCCPResources.DAQ
        {
            get
            {
                // Same routing and flag scope as the CAL getter, applied to data acquisition
                // availability.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> delCall = delegate() { return ((IPmCCPResources)this).DAQ; };
                    return m_STAInvoker.Call<ECUStateFlag>(delCall);
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return DAQ;
                }
            }
        }

        ECUStateFlag torneTec.PlatformManagement.Automation.IPmCCPResources.PGM
        {
            get
            {
                // Same routing and flag scope as the CAL getter, applied to program availability.
                if (m_STAInvoker.InvokeRequired)
                {
                    STAInvoker.STACallWrapper<ECUStateFlag> delCall = delegate() { return ((IPmCCPResources)this).PGM; };
                    return m_STAInvoker.Call<ECUStateFlag>(delCall);
                }

                using (new torneTec.Common.Automation.AutomationFlag(true))
                {
                    return PGM;
                }
            }
        }

        #endregion

        /// <summary>
        /// Only the platform reference is kept; a null platform is not checked here and fails only
        /// at the first property read.
        /// </summary>
        public CCPResources(CCPPlatform platform)
        {
            this.platform = platform;
        }

        #region PropertyGrid related

        /// <summary>
        /// Identifies if the I/O controller calibration resource is available.
        /// </summary>
        /// <seealso cref="PlatformManagement.Automation.ECUStateFlag">Possible values</seealso>
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayNameAttribute("RESOURCE_CAL_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescriptionAttribute("RESOURCE_CAL_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.HelpID(50360355)]
        [torneTec.Visualization.PropertyGrid.SortOrder(-1)]
        public torneTec.PlatformManagement.Automation.ECUStateFlag CAL
        {
            get
            {
                // The device cast throws InvalidCastException if the device does not implement
                // ICcpPlatformBase, and the integer result becomes an ECUStateFlag unchecked, so
                // an unnamed value shows as gray on the LED.
                return (ECUStateFlag)((ICcpPlatformBase)this.platform.Device).RsrcCALAvailable();
            }
        }

        /// <summary>
        /// Identifies if the I/O controller data acquisition resource is available.
        /// </summary>
        /// <seealso cref="PlatformManagement.Automation.ECUStateFlag">Possible values</seealso>
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayNameAttribute("RESOURCE_DAQ_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescriptionAttribute("RESOURCE_DAQ_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.HelpID(50360356)]
        [torneTec.Visualization.PropertyGrid.SortOrder(-3)]
        public torneTec.PlatformManagement.Automation.ECUStateFlag DAQ
        {
            get
            {
                // Reads data acquisition availability directly from the device, with the same cast
                // rules as CAL.
                return (ECUStateFlag)((ICcpPlatformBase)this.platform.Device).RsrcDAQAvailable();
            }
        }

        /// <summary>
        /// Identifies if the I/O controller program resource is available. 
        /// </summary>
        /// <seealso cref="PlatformManagement.Automation.ECUStateFlag">Possible values</seealso>
        [torneTec.Visualization.PropertyGrid.LocalizableDisplayNameAttribute("RESOURCE_PGM_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.PropertyGrid.LocalizableDescriptionAttribute("RESOURCE_PGM_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
        [torneTec.Visualization.HelpID(50360357)]
        [torneTec.Visualization.PropertyGrid.SortOrder(-6)]
        public torneTec.PlatformManagement.Automation.ECUStateFlag PGM
        {
            get
            {
                // Reads program availability directly from the device, with the same cast rules as
                // CAL.
                return (ECUStateFlag)((ICcpPlatformBase)this.platform.Device).RsrcPGMAvailable();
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
                // Must stay equal to the number of cases in GetColor and GetString; indexes
                // outside 0 to 2 yield gray and an empty string.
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
            // Each call reads the device afresh; for example, index 2 reads PGM and, when it is
            // ECU_FLAG_ENABLED, returns green.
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
            // Labels reuse the display-name resources of the property attributes, so the LED text
            // matches the grid row; the protection display uses the same three names.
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
            // An available resource, ECU_FLAG_ENABLED, shows green and an unavailable one shows
            // red, the reverse of the protection state display, where enabled means red.
            switch (value)
            {
                case PlatformManagement.Automation.ECUStateFlag.ECU_FLAG_ENABLED:
                    return System.Drawing.Color.Green;
                case PlatformManagement.Automation.ECUStateFlag.ECU_FLAG_DISABLED:
                    return System.Drawing.Color.Red;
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
