// Stand-in for the host's automation interfaces (torneTec.PlatformManagement.Automation). Not the
// maker's code: declarations of the members the plug-in implements or reads.
using torneTec.PlatformManagement.Automation;

namespace torneTec.PlatformManagement.Automation
{
    public enum AutomaticReconnectBehavior
    {
    }

    public enum ByteOrder
    {
        Motorola,
        Intel,
    }

    public enum Capabilities
    {
    }

    public enum CCPChecksumCalculationType
    {
        UserDefinedDLL,
        ADD_11,
        ADD_12,
        ADD_14,
        ADD_22,
        ADD_24,
        ADD_44,
        CRC_16,
        CRC_16_CITT,
        CRC_16_CITT_REVERSE,
        CRC_32,
    }

    public enum ConnectionState
    {
        Disconnected = 1,
        dsPMConnectionStateConnected = 2,
    }

    public enum ECUStateFlag
    {
        ECU_FLAG_ENABLED,
        ECU_FLAG_DISABLED,
        ECU_yes,
        ECU_no,
    }

    public enum InitialPageType
    {
    }

    public enum MeasurementState
    {
    }

    public enum OnlineCalibrationBehavior
    {
    }

    public enum PageConcept
    {
    }

    public enum PlatformCalibrationState
    {
        PLATFORM_CALIBRATION_INACTIVE,
    }

    public enum PlatformProposedCalibrationState
    {
    }

    public enum PlatformType
    {
    }

    public enum PlugState
    {
    }

    public enum ProtocolCommunicationLogging
    {
        None,
        ProtocolData,
        ProtocolAndPlatformDebug,
    }

    public enum ProtocolConfigurationLogging
    {
        None,
        Full,
    }

    public interface IPmCalibrationPlatformProtocolLogging
    {
        ProtocolCommunicationLogging Communication { get; set; }

        ProtocolConfigurationLogging Configuration { get; set; }

        string LogFilesDirectoryName { get; set; }

        int MaximumFileSize { get; set; }
    }

    public interface IPmCANIdentifier
    {
        bool Extended { get; set; }

        int Value { get; set; }
    }

    public interface IPmCANInterfaceSelection
    {
    }

    public interface IPmCANSettings
    {
    }

    public interface IPmCCPChecksumCalculation
    {
        CCPChecksumCalculationType Algorithm { get; set; }

        string ChecksumDLLFullPath { get; set; }

        int MaximumBlockSize { get; set; }

        bool UseChecksumCalculation { get; set; }
    }

    public interface IPmCCPGeneralSettings
    {
        AutomaticReconnectBehavior AutomaticReconnectBehavior { get; set; }

        bool ConfirmAutomaticPageSwitch { get; set; }

        bool CrossRead { get; set; }

        bool DisplayStatusInformation { get; set; }

        bool EnablePlatform { get; set; }

        bool EnableResynchronizePlatform { get; set; }

        InitialPageType InitialPage { get; set; }

        bool ModelIsExecutedInRealTime { get; set; }

        OnlineCalibrationBehavior ResumeOnlineCalibrationBehavior { get; set; }

        OnlineCalibrationBehavior StartOnlineCalibrationBehavior { get; set; }

        bool StartUnplugged { get; set; }

        bool VerifyPageConsistency { get; set; }

        bool SupportsResumeOnlineCalibrationBehavior(OnlineCalibrationBehavior Behavior);

        bool SupportsStartOnlineCalibrationBehavior(OnlineCalibrationBehavior Behavior);
    }

    public interface IPmCCPPageConcept
    {
        IPmCCPReferencePage ReferencePage { get; }

        IPmCCPWorkingPage WorkingPage { get; }
    }

    public interface IPmCCPPlatform
    {
        object ActiveVariableDescription { get; }

        IPmCANSettings CANSettings { get; }

        IPmCCPSettings CCPSettings { get; }

        PlatformCalibrationState CalibrationState { get; }

        Capabilities Capabilities { get; }

        ConnectionState ConnectionState { get; }

        string DisplayName { get; }

        string ECUImageFullPath { get; }

        string EPK_A2L { get; }

        string EPK_ECU { get; }

        string EPK_Image { get; }

        IPmCCPGeneralSettings GeneralSettings { get; }

        IPmInheritanceSettings InheritanceSettings { get; }

        IPmCANInterfaceSelection InterfaceSelection { get; }

        bool IsAssignable { get; }

        MeasurementState MeasurementState { get; }

        IPmMemorySegments MemorySegments { get; }

        string Name { get; }

        PageConcept PageConcept { get; }

        PlugState PlugState { get; }

        PlatformProposedCalibrationState ProposedCalibrationState { get; }

        IPmCCPResourceProtectionStates ResourceProtectionStates { get; }

        IPmCCPResources Resources { get; }

        IPmCCPSessionStates SessionStates { get; }

        string SlaveIdentification { get; }

        PlatformType Type { get; }

        string UniqueName { get; }

        object VariableDescriptions { get; }

        void ActivateDataPageFreezing();

        bool CanStartMeasurement();

        bool CanStartOnlineCalibration();

        bool CanStopMeasurement();

        bool CanStopOnlineCalibration();

        void Connect();

        void Disconnect();

        void PrepareECUForQuickStart();

        void StartMeasurement();

        void StartOnlineCalibration();

        void StopMeasurement();

        void StopOnlineCalibration();
    }

    public interface IPmCCPReferencePage
    {
        int Address { get; set; }

        int AddressExtension { get; set; }
    }

    public interface IPmCCPResourceProtectionStates
    {
        ECUStateFlag CAL { get; }

        ECUStateFlag DAQ { get; }

        ECUStateFlag PGM { get; }
    }

    public interface IPmCCPResources
    {
        ECUStateFlag CAL { get; }

        ECUStateFlag DAQ { get; }

        ECUStateFlag PGM { get; }
    }

    public interface IPmCCPSeedAndKeySettings
    {
        string SeedAndKeyCALDLLFullPath { get; set; }

        string SeedAndKeyDAQDLLFullPath { get; set; }

        string SeedAndKeyPGMDLLFullPath { get; set; }
    }

    public interface IPmCCPSessionStates
    {
        ECUStateFlag CAL { get; }

        ECUStateFlag DAQ { get; }

        ECUStateFlag RESUME { get; }

        ECUStateFlag RUN { get; }

        ECUStateFlag STORE { get; }
    }

    public interface IPmCCPSettings
    {
        IPmCCPSettingsAdvanced Advanced { get; }

        IPmXCPCanAckSettings CANAcknowledge { get; }

        string CCPVersion { get; }

        IPmCCPChecksumCalculation ChecksumCalculation { get; }

        IPmCANIdentifier MasterIdentifier { get; }

        bool QuickStart { get; set; }

        IPmCCPSeedAndKeySettings SeedAndKeySettings { get; }

        IPmCANIdentifier SlaveIdentifier { get; }

        int StationAddress { get; set; }
    }

    public interface IPmCCPSettingsAdvanced
    {
        ByteOrder ServiceByteOrder { get; set; }

        bool CyclicStatusDetection { get; set; }

        bool OverloadIndication { get; set; }

        IPmCalibrationPlatformProtocolLogging ProtocolLayerLogging { get; }

        bool SplitArrayIntoBaseTypes { get; set; }

        IPmCCPTimeoutSettings TimeoutSettings { get; }

        bool ReadCCPSettingsFromECU { get; set; }

        bool PreferCCPSettingsFromECU { get; set; }

        bool ReadCCPSettingsFromA2L { get; set; }

        bool PreferCCPSettingsFromA2L { get; set; }

        IPmCCPPageConcept PageConcept { get; }
    }

    public interface IPmCCPTimeoutSettings
    {
        int BUILD_CHECKSUM { get; set; }

        int Commands { get; set; }
    }

    public interface IPmCCPWorkingPage
    {
        int Address { get; set; }

        int AddressExtension { get; set; }
    }

    public interface IPmInheritanceSettings
    {
        bool InheritanceEnabled { get; }

        bool IPAddressEnabled { get; }
    }

    public interface IPmMemorySegments
    {
    }

    public interface IPmXCPCanAckSettings
    {
        bool ACK { get; set; }

        int ACKTimeout { get; set; }
    }
}

namespace torneTec.PlatformManagement.Automation.Internal
{
    public interface IPmCANIdentifierInternal
    {
        int Value { get; set; }

        bool Extended { get; set; }
    }
}
