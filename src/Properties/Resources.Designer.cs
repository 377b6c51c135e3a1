namespace torneTec.PlatformObjects.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("torneTec.PlatformObjects.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string BYTE_ORDER_descr {
            get {
                return ResourceManager.GetString("BYTE_ORDER_descr", resourceCulture);
            }
        }
        
        internal static string BYTE_ORDER_name {
            get {
                return ResourceManager.GetString("BYTE_ORDER_name", resourceCulture);
            }
        }
        
        internal static string CAN_ID_EXT_master_descr {
            get {
                return ResourceManager.GetString("CAN_ID_EXT_master_descr", resourceCulture);
            }
        }
        
        internal static string CAN_ID_EXT_name {
            get {
                return ResourceManager.GetString("CAN_ID_EXT_name", resourceCulture);
            }
        }
        
        internal static string CAN_ID_EXT_slave_descr {
            get {
                return ResourceManager.GetString("CAN_ID_EXT_slave_descr", resourceCulture);
            }
        }
        
        internal static string CAN_Master_ID_descr {
            get {
                return ResourceManager.GetString("CAN_Master_ID_descr", resourceCulture);
            }
        }
        
        internal static string CAN_Master_ID_name {
            get {
                return ResourceManager.GetString("CAN_Master_ID_name", resourceCulture);
            }
        }
        
        internal static string CAN_Slave_ID_descr {
            get {
                return ResourceManager.GetString("CAN_Slave_ID_descr", resourceCulture);
            }
        }
        
        internal static string CAN_Slave_ID_name {
            get {
                return ResourceManager.GetString("CAN_Slave_ID_name", resourceCulture);
            }
        }
        
        internal static string Cat_CCPSettings {
            get {
                return ResourceManager.GetString("Cat_CCPSettings", resourceCulture);
            }
        }
        
        internal static string Cat_General {
            get {
                return ResourceManager.GetString("Cat_General", resourceCulture);
            }
        }
        
        internal static string Cat_ResourceAvailable {
            get {
                return ResourceManager.GetString("Cat_ResourceAvailable", resourceCulture);
            }
        }
        
        internal static string Cat_ResourceProtect {
            get {
                return ResourceManager.GetString("Cat_ResourceProtect", resourceCulture);
            }
        }
        
        internal static string Cat_SessionStates {
            get {
                return ResourceManager.GetString("Cat_SessionStates", resourceCulture);
            }
        }
        
        internal static string CCPVersion_descr {
            get {
                return ResourceManager.GetString("CCPVersion_descr", resourceCulture);
            }
        }
        
        internal static string CCPVersion_name {
            get {
                return ResourceManager.GetString("CCPVersion_name", resourceCulture);
            }
        }
        
        internal static string COMMS_LOG_descr {
            get {
                return ResourceManager.GetString("COMMS_LOG_descr", resourceCulture);
            }
        }
        
        internal static string CONFIG_LOG_descr {
            get {
                return ResourceManager.GetString("CONFIG_LOG_descr", resourceCulture);
            }
        }
        
        internal static string CS_ALGORITHM_descr {
            get {
                return ResourceManager.GetString("CS_ALGORITHM_descr", resourceCulture);
            }
        }
        
        internal static string CS_ALGORITHM_name {
            get {
                return ResourceManager.GetString("CS_ALGORITHM_name", resourceCulture);
            }
        }
        
        internal static string CS_BLK_SIZ_descr {
            get {
                return ResourceManager.GetString("CS_BLK_SIZ_descr", resourceCulture);
            }
        }
        
        internal static string CS_BLK_SIZ_name {
            get {
                return ResourceManager.GetString("CS_BLK_SIZ_name", resourceCulture);
            }
        }
        
        internal static string CS_PATH_descr {
            get {
                return ResourceManager.GetString("CS_PATH_descr", resourceCulture);
            }
        }
        
        internal static string CS_PATH_name {
            get {
                return ResourceManager.GetString("CS_PATH_name", resourceCulture);
            }
        }
        
        internal static string ECUSTATE_CAL_descr {
            get {
                return ResourceManager.GetString("ECUSTATE_CAL_descr", resourceCulture);
            }
        }
        
        internal static string ECUSTATE_CAL_name {
            get {
                return ResourceManager.GetString("ECUSTATE_CAL_name", resourceCulture);
            }
        }
        
        internal static string ECUSTATE_CONN_descr {
            get {
                return ResourceManager.GetString("ECUSTATE_CONN_descr", resourceCulture);
            }
        }
        
        internal static string ECUSTATE_CONN_name {
            get {
                return ResourceManager.GetString("ECUSTATE_CONN_name", resourceCulture);
            }
        }
        
        internal static string ECUSTATE_DAQ_descr {
            get {
                return ResourceManager.GetString("ECUSTATE_DAQ_descr", resourceCulture);
            }
        }
        
        internal static string ECUSTATE_DAQ_name {
            get {
                return ResourceManager.GetString("ECUSTATE_DAQ_name", resourceCulture);
            }
        }
        
        internal static string ECUSTATE_RESUME_descr {
            get {
                return ResourceManager.GetString("ECUSTATE_RESUME_descr", resourceCulture);
            }
        }
        
        internal static string ECUSTATE_RESUME_name {
            get {
                return ResourceManager.GetString("ECUSTATE_RESUME_name", resourceCulture);
            }
        }
        
        internal static string ECUSTATE_RUN_descr {
            get {
                return ResourceManager.GetString("ECUSTATE_RUN_descr", resourceCulture);
            }
        }
        
        internal static string ECUSTATE_RUN_name {
            get {
                return ResourceManager.GetString("ECUSTATE_RUN_name", resourceCulture);
            }
        }
        
        internal static string ECUSTATE_STORE_descr {
            get {
                return ResourceManager.GetString("ECUSTATE_STORE_descr", resourceCulture);
            }
        }
        
        internal static string ECUSTATE_STORE_name {
            get {
                return ResourceManager.GetString("ECUSTATE_STORE_name", resourceCulture);
            }
        }
        
        internal static string IDS_CATEGORY_ADVANCED {
            get {
                return ResourceManager.GetString("IDS_CATEGORY_ADVANCED", resourceCulture);
            }
        }
        
        internal static string IDS_CATEGORY_CHECKSUM {
            get {
                return ResourceManager.GetString("IDS_CATEGORY_CHECKSUM", resourceCulture);
            }
        }
        
        internal static string IDS_CATEGORY_PAGE_CONCEPT {
            get {
                return ResourceManager.GetString("IDS_CATEGORY_PAGE_CONCEPT", resourceCulture);
            }
        }
        
        internal static string IDS_CATEGORY_RP {
            get {
                return ResourceManager.GetString("IDS_CATEGORY_RP", resourceCulture);
            }
        }
        
        internal static string IDS_CATEGORY_SEEDKEY {
            get {
                return ResourceManager.GetString("IDS_CATEGORY_SEEDKEY", resourceCulture);
            }
        }
        
        internal static string IDS_CATEGORY_WP {
            get {
                return ResourceManager.GetString("IDS_CATEGORY_WP", resourceCulture);
            }
        }
        
        internal static string IDS_DESCRIPTION_ADVANCED {
            get {
                return ResourceManager.GetString("IDS_DESCRIPTION_ADVANCED", resourceCulture);
            }
        }
        
        internal static string IDS_DESCRIPTION_CHECKSUM {
            get {
                return ResourceManager.GetString("IDS_DESCRIPTION_CHECKSUM", resourceCulture);
            }
        }
        
        internal static string IDS_DESCRIPTION_PAGE_CONCEPT {
            get {
                return ResourceManager.GetString("IDS_DESCRIPTION_PAGE_CONCEPT", resourceCulture);
            }
        }
        
        internal static string IDS_DESCRIPTION_RP {
            get {
                return ResourceManager.GetString("IDS_DESCRIPTION_RP", resourceCulture);
            }
        }
        
        internal static string IDS_DESCRIPTION_RP_PAGE_ADDR {
            get {
                return ResourceManager.GetString("IDS_DESCRIPTION_RP_PAGE_ADDR", resourceCulture);
            }
        }
        
        internal static string IDS_DESCRIPTION_RP_PAGE_ADDR_EXT {
            get {
                return ResourceManager.GetString("IDS_DESCRIPTION_RP_PAGE_ADDR_EXT", resourceCulture);
            }
        }
        
        internal static string IDS_DESCRIPTION_SEEDKEY {
            get {
                return ResourceManager.GetString("IDS_DESCRIPTION_SEEDKEY", resourceCulture);
            }
        }
        
        internal static string IDS_DESCRIPTION_TIMEOUT {
            get {
                return ResourceManager.GetString("IDS_DESCRIPTION_TIMEOUT", resourceCulture);
            }
        }
        
        internal static string IDS_DESCRIPTION_WP {
            get {
                return ResourceManager.GetString("IDS_DESCRIPTION_WP", resourceCulture);
            }
        }
        
        internal static string IDS_DESCRIPTION_WP_PAGE_ADDR {
            get {
                return ResourceManager.GetString("IDS_DESCRIPTION_WP_PAGE_ADDR", resourceCulture);
            }
        }
        
        internal static string IDS_DESCRIPTION_WP_PAGE_ADDR_EXT {
            get {
                return ResourceManager.GetString("IDS_DESCRIPTION_WP_PAGE_ADDR_EXT", resourceCulture);
            }
        }
        
        internal static string IDS_DISPLAY_NAME_RP_PAGE_ADDR {
            get {
                return ResourceManager.GetString("IDS_DISPLAY_NAME_RP_PAGE_ADDR", resourceCulture);
            }
        }
        
        internal static string IDS_DISPLAY_NAME_RP_PAGE_ADDR_EXT {
            get {
                return ResourceManager.GetString("IDS_DISPLAY_NAME_RP_PAGE_ADDR_EXT", resourceCulture);
            }
        }
        
        internal static string IDS_DISPLAY_NAME_WP_PAGE_ADDR {
            get {
                return ResourceManager.GetString("IDS_DISPLAY_NAME_WP_PAGE_ADDR", resourceCulture);
            }
        }
        
        internal static string IDS_DISPLAY_NAME_WP_PAGE_ADDR_EXT {
            get {
                return ResourceManager.GetString("IDS_DISPLAY_NAME_WP_PAGE_ADDR_EXT", resourceCulture);
            }
        }
        
        internal static string LIFE_CHECK_descr {
            get {
                return ResourceManager.GetString("LIFE_CHECK_descr", resourceCulture);
            }
        }
        
        internal static string LIFE_CHECK_name {
            get {
                return ResourceManager.GetString("LIFE_CHECK_name", resourceCulture);
            }
        }
        
        internal static string LOG_DIR_descr {
            get {
                return ResourceManager.GetString("LOG_DIR_descr", resourceCulture);
            }
        }
        
        internal static string LOG_DIR_name {
            get {
                return ResourceManager.GetString("LOG_DIR_name", resourceCulture);
            }
        }
        
        internal static string LOG_FILE_SIZ_descr {
            get {
                return ResourceManager.GetString("LOG_FILE_SIZ_descr", resourceCulture);
            }
        }
        
        internal static string LOG_FILE_SIZ_name {
            get {
                return ResourceManager.GetString("LOG_FILE_SIZ_name", resourceCulture);
            }
        }
        
        internal static string OVERLOAD_INDIC_descr {
            get {
                return ResourceManager.GetString("OVERLOAD_INDIC_descr", resourceCulture);
            }
        }
        
        internal static string OVERLOAD_INDIC_name {
            get {
                return ResourceManager.GetString("OVERLOAD_INDIC_name", resourceCulture);
            }
        }
        
        internal static string PREFER_SETTINGS_A2L_descr {
            get {
                return ResourceManager.GetString("PREFER_SETTINGS_A2L_descr", resourceCulture);
            }
        }
        
        internal static string PREFER_SETTINGS_A2L_name {
            get {
                return ResourceManager.GetString("PREFER_SETTINGS_A2L_name", resourceCulture);
            }
        }
        
        internal static string PREFER_SETTINGS_descr {
            get {
                return ResourceManager.GetString("PREFER_SETTINGS_descr", resourceCulture);
            }
        }
        
        internal static string PREFER_SETTINGS_name {
            get {
                return ResourceManager.GetString("PREFER_SETTINGS_name", resourceCulture);
            }
        }
        
        internal static string READ_SETTINGS_A2L_descr {
            get {
                return ResourceManager.GetString("READ_SETTINGS_A2L_descr", resourceCulture);
            }
        }
        
        internal static string READ_SETTINGS_A2L_name {
            get {
                return ResourceManager.GetString("READ_SETTINGS_A2L_name", resourceCulture);
            }
        }
        
        internal static string READ_SETTINGS_descr {
            get {
                return ResourceManager.GetString("READ_SETTINGS_descr", resourceCulture);
            }
        }
        
        internal static string READ_SETTINGS_name {
            get {
                return ResourceManager.GetString("READ_SETTINGS_name", resourceCulture);
            }
        }
        
        internal static string RESOURCE_CAL_descr {
            get {
                return ResourceManager.GetString("RESOURCE_CAL_descr", resourceCulture);
            }
        }
        
        internal static string RESOURCE_CAL_descr_protectectionstate {
            get {
                return ResourceManager.GetString("RESOURCE_CAL_descr_protectectionstate", resourceCulture);
            }
        }
        
        internal static string RESOURCE_CAL_name {
            get {
                return ResourceManager.GetString("RESOURCE_CAL_name", resourceCulture);
            }
        }
        
        internal static string RESOURCE_DAQ_descr {
            get {
                return ResourceManager.GetString("RESOURCE_DAQ_descr", resourceCulture);
            }
        }
        
        internal static string RESOURCE_DAQ_descr_protectectionstate {
            get {
                return ResourceManager.GetString("RESOURCE_DAQ_descr_protectectionstate", resourceCulture);
            }
        }
        
        internal static string RESOURCE_DAQ_name {
            get {
                return ResourceManager.GetString("RESOURCE_DAQ_name", resourceCulture);
            }
        }
        
        internal static string RESOURCE_PGM_descr {
            get {
                return ResourceManager.GetString("RESOURCE_PGM_descr", resourceCulture);
            }
        }
        
        internal static string RESOURCE_PGM_descr_protectectionstate {
            get {
                return ResourceManager.GetString("RESOURCE_PGM_descr_protectectionstate", resourceCulture);
            }
        }
        
        internal static string RESOURCE_PGM_name {
            get {
                return ResourceManager.GetString("RESOURCE_PGM_name", resourceCulture);
            }
        }
        
        internal static string SK_DLL_CAL_descr {
            get {
                return ResourceManager.GetString("SK_DLL_CAL_descr", resourceCulture);
            }
        }
        
        internal static string SK_DLL_CAL_name {
            get {
                return ResourceManager.GetString("SK_DLL_CAL_name", resourceCulture);
            }
        }
        
        internal static string SK_DLL_DAQ_descr {
            get {
                return ResourceManager.GetString("SK_DLL_DAQ_descr", resourceCulture);
            }
        }
        
        internal static string SK_DLL_DAQ_name {
            get {
                return ResourceManager.GetString("SK_DLL_DAQ_name", resourceCulture);
            }
        }
        
        internal static string SK_DLL_PGM_descr {
            get {
                return ResourceManager.GetString("SK_DLL_PGM_descr", resourceCulture);
            }
        }
        
        internal static string SK_DLL_PGM_name {
            get {
                return ResourceManager.GetString("SK_DLL_PGM_name", resourceCulture);
            }
        }
        
        internal static string SLAVE_ID_descr {
            get {
                return ResourceManager.GetString("SLAVE_ID_descr", resourceCulture);
            }
        }
        
        internal static string SLAVE_ID_name {
            get {
                return ResourceManager.GetString("SLAVE_ID_name", resourceCulture);
            }
        }
        
        internal static string STATION_ADDR_descr {
            get {
                return ResourceManager.GetString("STATION_ADDR_descr", resourceCulture);
            }
        }
        
        internal static string STATION_ADDR_name {
            get {
                return ResourceManager.GetString("STATION_ADDR_name", resourceCulture);
            }
        }
        
        internal static string TIMEOUT_CMD_descr {
            get {
                return ResourceManager.GetString("TIMEOUT_CMD_descr", resourceCulture);
            }
        }
        
        internal static string TIMEOUT_CMD_name {
            get {
                return ResourceManager.GetString("TIMEOUT_CMD_name", resourceCulture);
            }
        }
        
        internal static string TIMEOUT_CS_descr {
            get {
                return ResourceManager.GetString("TIMEOUT_CS_descr", resourceCulture);
            }
        }
        
        internal static string TIMEOUT_CS_name {
            get {
                return ResourceManager.GetString("TIMEOUT_CS_name", resourceCulture);
            }
        }
        
        internal static string XCP_START_UNPLUGGED_DESCRIPTION {
            get {
                return ResourceManager.GetString("XCP_START_UNPLUGGED_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string XCP_START_UNPLUGGED_NAME {
            get {
                return ResourceManager.GetString("XCP_START_UNPLUGGED_NAME", resourceCulture);
            }
        }
    }
}
