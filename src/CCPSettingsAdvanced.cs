/*
 * Exposes the advanced settings of a CCP platform in two ways: through public properties for a
 * property grid, and through explicit IPmCCPSettingsAdvanced members for COM automation. Each
 * public setting maps to one named device property on the shared platform object. Values are read
 * and written with GetDevicePropertyValue and SetDevicePropertyValue, the success flag is passed
 * to EvalBool, booleans travel as 1 or 0, and a write raises PropertyChanged. The explicit members
 * move to the invoker's thread when needed and then delegate to the public property inside an
 * AutomationFlag scope. Their setters first consult an AppDomain slot that can forbid
 * configuration. The two Prefer settings depend on their matching Read settings.
 */
namespace torneTec.PlatformObjects
{  
  using System;
  using System.ComponentModel;
  using System.Runtime.InteropServices;
  using torneTec.PlatformManagement.Automation;
  using torneTec.PlatformObjects.Common;
  using torneTec.PlatformObjects.XCP.Resources;
  using torneTec.Common.Automation;
  using torneTec.Visualization;
  using torneTec.Visualization.PropertyGrid;

  /// <summary>
  /// Class for reading/configuring advanced properties of a CCP platform.
  /// </summary>
  [ComVisible(true)]
  [ComDefaultInterface(typeof(IPmCCPSettingsAdvanced))]
  [GuidAttribute("D0691F46-8AE8-4806-8F9D-31ACB6478E14")]
  public class CCPSettingsAdvanced : INotifyPropertyChanged, IPmCCPSettingsAdvanced
  {
    /// <summary>
    /// Parent platform given to the constructor. Every device read, every device write and every
    /// Disconnected check in this class goes through it, and the three sub-setting objects receive
    /// the same reference.
    /// </summary>
    private CCPPlatform platform;
    /// <summary>
    /// Built once in the constructor and handed out unchanged by both ProtocolLayerLogging getters,
    /// so all callers share one logging object per settings object.
    /// </summary>
    private CCPProtocolLogging protocolLogging;
    /// <summary>
    /// Built once in the constructor. The public and the COM TimeoutSettings getters both return
    /// this same instance.
    /// </summary>
    private CCPTimeoutSettings timeouts;
    /// <summary>
    /// Built once in the constructor. Both PageConcept getters return this instance, so changes
    /// made through either view act on one object.
    /// </summary>
    private CCPPageConcept pageConcept;
    /// <summary>
    /// One invoker per settings object. Each explicit interface member asks it whether the call
    /// must be marshalled, and if so passes it a lambda that calls the same member again.
    /// </summary>
    private readonly STAInvoker m_STAInvoker = new STAInvoker();

    /// <summary>
    /// Constructor
    /// </summary>
    /// <remarks>
    /// Constructor sets parent platform of instance.
    /// </remarks>
    /// <param name="platform">Instance of the CCP platform.</param>
    public CCPSettingsAdvanced(CCPPlatform platform)
    {
      // The platform is stored first, and each sub-object then receives the same platform, so all
      // of them address the one device behind this settings object.
      this.platform = platform;
      protocolLogging = new CCPProtocolLogging(platform);
      timeouts = new CCPTimeoutSettings(platform);
      pageConcept = new CCPPageConcept(platform);
    }

    #region IPmCCPSettingsAdvanced Member

    /// <summary>
    /// Read-only property, returns the state of the connection to the device via ControlDesk. The value of this property is of the type torneTec.PlatformManagement.Automation.ConnectionState.
    /// </summary>
    [Browsable(false)]
    public ConnectionState ConnectionState
    {
      // Never throws. Any exception from the platform is swallowed and the initial Disconnected
      // value is returned, so a failure to read the state looks to callers like a disconnected
      // device.
      get
      {
        ConnectionState connState = ConnectionState.Disconnected;
        try
        {
          connState = platform.ConnectionState;
        }
        catch (Exception)
        {
        }
        return connState;     
      }
    }

    /// <summary>
    /// Transforms a value of type torneTec.PlatformManagement.Automation.ByteOrder back to a string value.
    /// </summary>
    /// <param name="byteOrder"></param>
    /// <returns></returns>
    private string Translate(torneTec.PlatformManagement.Automation.ByteOrder byteOrder)
    {
      // The initial value is overwritten in both accepted branches. Any other enum value reaches
      // the throw, so the result is only ever Motorola or Intel.
      string val = "Motorola";
      if (byteOrder == torneTec.PlatformManagement.Automation.ByteOrder.Motorola)
      {
        val = "Motorola";
      }
      else if (byteOrder == torneTec.PlatformManagement.Automation.ByteOrder.Intel)
      {
        val = "Intel";
      }
      else
      {
        // Reached for any ByteOrder value that is neither Motorola nor Intel, for example an
        // arbitrary integer cast to the enum.
        throw new ArgumentException();
      }
      return val;
    }

    /// <summary>
    /// Transforms a value of type string to a torneTec.PlatformManagement.Automation.ByteOrder value.
    /// </summary>
    /// <param name="byteOrder"></param>
    /// <returns></returns>
    private torneTec.PlatformManagement.Automation.ByteOrder Translate(string byteOrder)
    {
      // Matching uses string.Equals, so it is exact and case-sensitive: intel or INTEL fall
      // through to the ArgumentException. A null argument throws NullReferenceException at the
      // first Equals call.
      torneTec.PlatformManagement.Automation.ByteOrder val = torneTec.PlatformManagement.Automation.ByteOrder.Motorola;
      if (byteOrder.Equals("Intel"))
      {
        val = torneTec.PlatformManagement.Automation.ByteOrder.Intel;
      }
      else if (byteOrder.Equals("Motorola"))
      {
        val = torneTec.PlatformManagement.Automation.ByteOrder.Motorola;
      }
      else
      {
        throw new ArgumentException();
      }
      return val;
    }

    /// <summary>
    /// Byte order for CCP service data. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is of the type torneTec.PlatformManagement.Automation.ByteOrder.
    /// </summary>
    torneTec.PlatformManagement.Automation.ByteOrder IPmCCPSettingsAdvanced.ServiceByteOrder
    {
      // COM getter. When the invoker reports that marshalling is needed, the lambda runs this same
      // explicit member through the invoker, so the actual read happens in the else branch.
      // Otherwise the public ServiceByteOrder is read inside an AutomationFlag scope.
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.ByteOrder> instance = (() => ((IPmCCPSettingsAdvanced)this).ServiceByteOrder);
          return m_STAInvoker.Call(instance);
        }
        else
        {
          // The using block disposes the flag when the delegated call returns or throws, so the
          // flag covers exactly one property access.
          using(new AutomationFlag(true))
          {
            return this.ServiceByteOrder;
          }
        }
      }
      // Order of steps: thread hop first, then the configuration-allowed gate, then the public
      // setter, which runs the Disconnected check before writing. A refused configuration
      // therefore never reaches the device.
      set
      {
          if (m_STAInvoker.InvokeRequired)
          {
              STAInvoker.STACallWrapperVoid<torneTec.PlatformManagement.Automation.ByteOrder> instance = (torneTec.PlatformManagement.Automation.ByteOrder a) => ((IPmCCPSettingsAdvanced)this).ServiceByteOrder = a;
              m_STAInvoker.Call(instance, value);
          }
          else
          {
              using (new AutomationFlag(true))
              {
                  // Check if configuration of the device extension is allowed
                  object[] dataArray = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                  // Throws only when the slot holds exactly two elements, the first a bool false
                  // and the second a string. A missing slot, a different length, a non-bool first
                  // element or a non-string second element all let the write go ahead. Example: {
                  // false, "locked" } throws with message locked, while { false, null } does not
                  // throw.
                  if ((dataArray != null) && (dataArray.Length == 2) &&
                      (dataArray[0] is bool) && ((bool)dataArray[0] == false))
                  {
                      string message = dataArray[1] as string;
                      if (message != null)
                      {
                          // The exception carries the host-supplied text unchanged, and the public
                          // setter is not reached.
                          throw new InvalidOperationException(message);
                      }
                  }

                  // Configuration is allowed, call property.
                  this.ServiceByteOrder = value;
              }
          }
      }
    }

     /// <summary>
    /// Cyclic status detection. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is of a Boolean type.
    /// </summary>
    bool IPmCCPSettingsAdvanced.CyclicStatusDetection
    {
      // COM getter for CyclicStatusDetection. It uses the same re-entry through the invoker, and
      // its plain path reads the public property while an AutomationFlag is held.
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<bool> instance = (bool () => ((IPmCCPSettingsAdvanced)this).CyclicStatusDetection);
          return m_STAInvoker.Call(instance);
        }
        else
        {
          using(new AutomationFlag(true))
          {
            return this.CyclicStatusDetection;
          }
        }
      }
      set
      {
          // When marshalling is needed, value is passed to the invoker together with a lambda that
          // assigns it through this same explicit setter, so the gate below runs on the invoker's
          // side.
          if (m_STAInvoker.InvokeRequired)
          {
              STAInvoker.STACallWrapperVoid<bool> instance = (bool a) => ((IPmCCPSettingsAdvanced)this).CyclicStatusDetection = a;
              m_STAInvoker.Call(instance, value);
          }
          else
          {
              using (new AutomationFlag(true))
              {   
                  // Check if configuration of the device extension is allowed
                  object[] dataArray = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                  // The slot is read again on every call rather than cached, so a host can switch
                  // configuration on or off between two writes.
                  if ((dataArray != null) && (dataArray.Length == 2) && 
                      (dataArray[0] is bool) && ((bool)dataArray[0] == false))
                  {
                      string message = dataArray[1] as string;
                      if (message != null)
                      {
                          throw new InvalidOperationException(message);
                      }
                  }

                  // Configuration is allowed, call property.
                  this.CyclicStatusDetection = value;
              }
          }
      }
    }

    /// <summary>
    /// Cyclic status detection. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is of a Boolean type.
    /// </summary>
    /// <remarks>
    /// Type independent implementation.
    /// </remarks>
    [SortOrder(1900)]
    [LocalizableDisplayName("LIFE_CHECK_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [LocalizableDescription("LIFE_CHECK_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
    [HelpIDAttribute(50360330)]
    public bool CyclicStatusDetection
    {
      // Reads device property GetStatusEnabled. The boxed result is unboxed with (int), so the
      // device must return a boxed int: null gives NullReferenceException and another boxed type
      // gives InvalidCastException. Any nonzero number, such as 1 or 2, counts as true.
      get
      {
        object getVal;
        bool ret = platform.GetDevicePropertyValue("GetStatusEnabled", out getVal);
        platform.EvalBool(ret);
        return ((int)getVal != 0);
      }
      set
      {
        // The Disconnected check is skipped when EnableEnhancedSet returns true. This is the only
        // setter in the class with that exception; all other setters run the check
        // unconditionally.
        if (!EnableEnhancedSet())
        {
          platform.CheckDeviceStateDisconnected();
        }
        // true is stored as 1 and false as 0, matching the != 0 decoding in the getter.
        object dataObj = (value == true) ? 1 : 0;
        bool done = platform.SetDevicePropertyValue("GetStatusEnabled", dataObj);
        platform.EvalBool(done);
        // The event is raised after the write and the EvalBool call, and only when at least one
        // handler is subscribed.
        if (PropertyChanged != null)
        {
          PropertyChanged(this, new PropertyChangedEventArgs("CyclicStatusDetection"));
        }
      }
    }

    /// <summary>
    /// Reads entry EnableEnhancedSet in configuration section Platforms\XCPonCAN on every call,
    /// using 0 when the entry is absent. A value of 0 gives false, and any other value, for example
    /// 1, gives true. A configuration change is therefore picked up by the next write of
    /// CyclicStatusDetection.
    /// </summary>
    private bool EnableEnhancedSet()
    {
      ConfigurationAccess configAcc = ConfigurationAccess.CreateInstance();
      int useEnhancedSet = configAcc.ReadInt32("Platforms\\XCPonCAN", "EnableEnhancedSet", 0); // default 0
      return (useEnhancedSet != 0);
    }

     /// <summary>
    /// Overload indication. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is of a Boolean type.
    /// </summary>
    bool IPmCCPSettingsAdvanced.OverloadIndication
    {
      // COM getter for OverloadIndication. It marshals when the invoker requires it, and otherwise
      // delegates to the public getter inside an AutomationFlag scope.
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<bool> instance = (bool () => ((IPmCCPSettingsAdvanced)this).OverloadIndication);
          return m_STAInvoker.Call(instance);
        }
        else
        {
          using(new AutomationFlag(true))
          {
            return this.OverloadIndication;
          }
        }
      }
      set
      {
          // The COM write either re-enters through the invoker with value, or passes the
          // configuration gate and then calls the public OverloadIndication setter.
          if (m_STAInvoker.InvokeRequired)
          {
              STAInvoker.STACallWrapperVoid<bool> instance = (bool a) => ((IPmCCPSettingsAdvanced)this).OverloadIndication = a;
              m_STAInvoker.Call(instance, value);
          }
          else
          {
              using (new AutomationFlag(true))
              {
                  // Check if configuration of the device extension is allowed
                  object[] dataArray = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                  if ((dataArray != null) && (dataArray.Length == 2) &&
                      (dataArray[0] is bool) && ((bool)dataArray[0] == false))
                  {
                      string message = dataArray[1] as string;
                      if (message != null)
                      {
                          throw new InvalidOperationException(message);
                      }
                  }

                  // Configuration is allowed, call property.
                  this.OverloadIndication = value;
              }
          }
      }
    }

    /// <summary>
    /// Overload indication. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is of a Boolean type.
    /// </summary>
    /// <remarks>
    /// Type independent implementation.
    /// </remarks>
    [SortOrder(1700)]
    [LocalizableDisplayName("OVERLOAD_INDIC_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [LocalizableDescription("OVERLOAD_INDIC_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
    [HelpIDAttribute(50360331)]
    public bool OverloadIndication
    {
      // Reads device property OverloadIndicationEnabled. The same unboxing rule applies: the
      // device must return a boxed int, and nonzero means true.
      get
      {
        object getVal;
        bool ret = platform.GetDevicePropertyValue("OverloadIndicationEnabled", out getVal);
        platform.EvalBool(ret);
        return ((int)getVal != 0);
      }
      set
      {
        // Unlike CyclicStatusDetection, this setter runs the Disconnected check before every
        // write, with no configuration override.
        platform.CheckDeviceStateDisconnected();
        object dataObj = (value == true) ? 1 : 0;
        bool done = platform.SetDevicePropertyValue("OverloadIndicationEnabled", dataObj);
        platform.EvalBool(done);
        if (PropertyChanged != null)
        {
          PropertyChanged(this, new PropertyChangedEventArgs("OverloadIndication"));
        }
      }
    }

    /// <summary>
    /// Read-only property for accessing advanced protocol logging properties, e. g. torneTec logging. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is of the type torneTec.PlatformObjects.CCPProtocolLogging.
    /// </summary>
    [SortOrder(10)]
    [LocalizableDisplayName("XCP_PLATFORM_PROTOCOLLOG_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
    [LocalizableDescription("XCP_PLATFORM_PROTOCOLLOG_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [HelpIDAttribute(50360375)]
    public CCPProtocolLogging ProtocolLayerLogging
    {
      // Returns the instance built in the constructor, not a new one. ExpandableObjectConverter
      // lets the property grid show its members as nested rows.
      get
      {
        return protocolLogging;
      }
    }
    /// <summary>
    /// COM view of the same CCPProtocolLogging instance, returned as
    /// IPmCalibrationPlatformProtocolLogging. It is read-only, so it has no configuration gate.
    /// </summary>
    torneTec.PlatformManagement.Automation.IPmCalibrationPlatformProtocolLogging IPmCCPSettingsAdvanced.ProtocolLayerLogging
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.IPmCalibrationPlatformProtocolLogging> instance = (() => ((IPmCCPSettingsAdvanced)this).ProtocolLayerLogging);
          return m_STAInvoker.Call(instance);
        }
        else
        {
          using(new AutomationFlag(true))
          {
            return this.ProtocolLayerLogging;
          }
        }
      }
    }

    /// <summary>
    /// Specifies whether the created signals employ calibration conversion methods or not. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is of a Boolean type. If true, the signals employ calibration conversion methods defined in HEX and A2L file and the user has to
    /// work with physical values. The behavior for the CCPBasic platform is different and refers to Normal or ECU-realized conversion mode. In this conversion mode the user works with electrical values.
    /// </summary>
    [SortOrder(1800)]
    [LocalizableDisplayName("XCP_PLATFORM_USEBASETYPES_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
    [LocalizableDescription("XCP_PLATFORM_USEBASETYPES_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
    [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
    [HelpIDAttribute(50360335)]
    public bool SplitArrayIntoBaseTypes
    {
      get
      {
        object getVal;
        // The device property name here is SplitMeaArrayIntoBaseTypes, which differs from the
        // public property name, so renaming either one does not change the other.
        bool ret = platform.GetDevicePropertyValue("SplitMeaArrayIntoBaseTypes", out getVal);
        platform.EvalBool(ret);        
        return ((int)getVal != 0);
      }
      set
      {
        // Runs the Disconnected check before converting and writing the flag as 1 or 0.
        platform.CheckDeviceStateDisconnected();
        object dataObj = (value == true) ? 1 : 0;
        bool done = platform.SetDevicePropertyValue("SplitMeaArrayIntoBaseTypes", dataObj);
        platform.EvalBool(done);
        if (PropertyChanged != null)
        {
          // The notification uses the public property name, not the device property name.
          PropertyChanged(this, new PropertyChangedEventArgs("SplitArrayIntoBaseTypes"));
        }
      }
    }
    bool IPmCCPSettingsAdvanced.SplitArrayIntoBaseTypes
    {
      get
      {
        // COM getter for SplitArrayIntoBaseTypes. It follows the same marshal-or-delegate pattern
        // as the other explicit members.
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<bool> instance = (bool () => ((IPmCCPSettingsAdvanced)this).SplitArrayIntoBaseTypes);
          return m_STAInvoker.Call(instance);
        }
        else
        {
          using(new AutomationFlag(true))
          {
            return this.SplitArrayIntoBaseTypes;
          }
        }
      }
      set
      {
          // The COM write marshals first. On the plain path, the AppDomain gate must let it
          // through before the public setter writes SplitMeaArrayIntoBaseTypes.
          if (m_STAInvoker.InvokeRequired)
          {
              STAInvoker.STACallWrapperVoid<bool> instance = (bool a) => ((IPmCCPSettingsAdvanced)this).SplitArrayIntoBaseTypes = a;
              m_STAInvoker.Call(instance, value);
          }
          else
          {
              using (new AutomationFlag(true))
              {
                  // Check if configuration of the device extension is allowed
                  object[] dataArray = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                  if ((dataArray != null) && (dataArray.Length == 2) &&
                      (dataArray[0] is bool) && ((bool)dataArray[0] == false))
                  {
                      string message = dataArray[1] as string;
                      if (message != null)
                      {
                          throw new InvalidOperationException(message);
                      }
                  }

                  // Configuration is allowed, call property.
                  this.SplitArrayIntoBaseTypes = value;
              }
          }
      }
    }

    /// <summary>
    /// Read-only property, used to access timeout settings. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is the type torneTec.PlatformObjects.CCPTimeoutSettings.
    /// </summary>
    [SortOrder(500)]
    [LocalizableDisplayName("XCP_PLATFORM_SETTIMEOUT_DISPLAYNAME", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
    [LocalizableDescription("XCP_PLATFORM_SETTIMEOUT_DESCRIPTION", "torneTec.PlatformObjects.XCP.Resources.XcpResource", "torneTec.PlatformBase")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [HelpIDAttribute(50360376)]
    public CCPTimeoutSettings TimeoutSettings
    {
      get
      {
        // Same object for every call; only the reference is exposed, so callers change timeouts
        // through that object, not through this property.
        return timeouts;
      }
    }
    /// <summary>
    /// COM view of the shared CCPTimeoutSettings instance as IPmCCPTimeoutSettings. It marshals
    /// through the invoker when required.
    /// </summary>
    torneTec.PlatformManagement.Automation.IPmCCPTimeoutSettings IPmCCPSettingsAdvanced.TimeoutSettings
    {
      get
      {
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.IPmCCPTimeoutSettings> instance = (() => ((IPmCCPSettingsAdvanced)this).TimeoutSettings);
          return m_STAInvoker.Call(instance);
        }
        else
        {
          using(new AutomationFlag(true))
          {
            return this.TimeoutSettings;
          }
        }
      }
    }

  
    /// <summary>
    /// Raised by each public setter after a write, with the public property name. The two Read
    /// setters also raise it for their Prefer counterpart.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Read settings directly from the ECU. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is of a Boolean type.
    /// </summary>
    [SortOrder(1950)]
    [LocalizableDisplayName("READ_SETTINGS_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [LocalizableDescription("READ_SETTINGS_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
    [DependencyMaster("495C9CFA-EADC-4F5B-AC90-2C79248E11EC")]
    [HelpIDAttribute(50360332)]
    public bool ReadCCPSettingsFromECU
    {
      get
      {
        object getVal;
        // Reads device property ReadXCPSettingsFromECU, which uses the XCP spelling in its key.
        // Nonzero means enabled.
        bool ret = platform.GetDevicePropertyValue("ReadXCPSettingsFromECU", out getVal);
        platform.EvalBool(ret);
        return ((int)getVal != 0);
      }
      set
      {
        // Runs the Disconnected check before writing ReadXCPSettingsFromECU.
        platform.CheckDeviceStateDisconnected();
        object dataObj = (value == true) ? 1 : 0;
        bool done = platform.SetDevicePropertyValue("ReadXCPSettingsFromECU", dataObj);
        platform.EvalBool(done);
        if (PropertyChanged != null)
        {
          PropertyChanged(this, new PropertyChangedEventArgs("ReadCCPSettingsFromECU"));
          // A second notification is needed because the PreferCCPSettingsFromECU getter returns
          // false whenever this setting is false. Example: with Read true and a stored prefer
          // value of 1, Prefer shows true. After Read is set to false, Prefer shows false without
          // any write to PreferXCPSettingsFromECU, so listeners must read it again.
          PropertyChanged(this, new PropertyChangedEventArgs("PreferCCPSettingsFromECU"));
        }
      }
    }
    bool IPmCCPSettingsAdvanced.ReadCCPSettingsFromECU
    {
      get
      {
        // COM getter for ReadCCPSettingsFromECU. It marshals through the invoker or reads the
        // public property while an AutomationFlag is held.
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<bool> instance = (bool () => ((IPmCCPSettingsAdvanced)this).ReadCCPSettingsFromECU);
          return m_STAInvoker.Call(instance);
        }
        else
        {
          using(new AutomationFlag(true))
          {
            return this.ReadCCPSettingsFromECU;
          }
        }
      }
      set
      {
          // The COM write passes through the invoker and the configuration gate. Once the public
          // setter runs, both Read and Prefer change notifications follow.
          if (m_STAInvoker.InvokeRequired)
          {
              STAInvoker.STACallWrapperVoid<bool> instance = (bool a) => ((IPmCCPSettingsAdvanced)this).ReadCCPSettingsFromECU = a;
              m_STAInvoker.Call(instance, value);
          }
          else
          {
              using (new AutomationFlag(true))
              {
                  // Check if configuration of the device extension is allowed
                  object[] dataArray = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                  if ((dataArray != null) && (dataArray.Length == 2) &&
                      (dataArray[0] is bool) && ((bool)dataArray[0] == false))
                  {
                      string message = dataArray[1] as string;
                      if (message != null)
                      {
                          throw new InvalidOperationException(message);
                      }
                  }

                  // Configuration is allowed, call property.
                  this.ReadCCPSettingsFromECU = value;
              }
          }
      }
    }
    
    /// <summary>
    /// Prefer CCP settings. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is of a Boolean type.
    /// </summary>
    [SortOrder(1949)]
    [LocalizableDisplayName("PREFER_SETTINGS_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [LocalizableDescription("PREFER_SETTINGS_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
    [DependencyBinding("495C9CFA-EADC-4F5B-AC90-2C79248E11EC", true)]
    [HelpIDAttribute(50491876)]
    public bool PreferCCPSettingsFromECU
    {
      get
      {
        // Returns false without reading PreferXCPSettingsFromECU when the Read setting is off.
        // This class never clears that stored value, so switching Read back on shows whatever was
        // last written to it.
        if (!ReadCCPSettingsFromECU) return false;
        object getVal;
        bool ret = platform.GetDevicePropertyValue("PreferXCPSettingsFromECU", out getVal);
        platform.EvalBool(ret);
        return ((int)getVal != 0);
      }
      set
      {
        // The Disconnected check runs before the dependency check, so a connected device is
        // reported by the platform before any complaint about Read being off.
        platform.CheckDeviceStateDisconnected();
        if (!ReadCCPSettingsFromECU)
        {
          // Thrown when ReadCCPSettingsFromECU is false, with the resource text as the message.
          // Nothing is written and no event is raised.
          throw new COMException(XcpResource.IDS_ERROR_NOT_ALLOWED_WHILE_READ_SETTINGS_FROM_ECU_IS_DEACTIVED);
        }
        object dataObj = (value == true) ? 1 : 0;
        bool done = platform.SetDevicePropertyValue("PreferXCPSettingsFromECU", dataObj);
        platform.EvalBool(done);
        if (PropertyChanged != null)
        {
          PropertyChanged(this, new PropertyChangedEventArgs("PreferCCPSettingsFromECU"));
        }
      }
    }
    bool IPmCCPSettingsAdvanced.PreferCCPSettingsFromECU
    {
      get
      {
        // COM getter for PreferCCPSettingsFromECU. The delegated public getter still applies the
        // Read dependency, so COM callers also see false while Read is off.
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<bool> instance = (bool () => ((IPmCCPSettingsAdvanced)this).PreferCCPSettingsFromECU);
          return m_STAInvoker.Call(instance);
        }
        else
        {
          using(new AutomationFlag(true))
          {
            return this.PreferCCPSettingsFromECU;
          }
        }
      }
      set
      {
          // The COM write runs the configuration gate before the public setter. A refused
          // configuration therefore surfaces as InvalidOperationException, and the Read dependency
          // surfaces as COMException.
          if (m_STAInvoker.InvokeRequired)
          {
              STAInvoker.STACallWrapperVoid<bool> instance = (bool a) => ((IPmCCPSettingsAdvanced)this).PreferCCPSettingsFromECU = a;
              m_STAInvoker.Call(instance, value);
          }
          else
          {
              using (new AutomationFlag(true))
              {
                  // Check if configuration of the device extension is allowed
                  object[] dataArray = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                  if ((dataArray != null) && (dataArray.Length == 2) &&
                      (dataArray[0] is bool) && ((bool)dataArray[0] == false))
                  {
                      string message = dataArray[1] as string;
                      if (message != null)
                      {
                          throw new InvalidOperationException(message);
                      }
                  }

                  // Configuration is allowed, call property.
                  this.PreferCCPSettingsFromECU = value;
              }
          }
      }
    }

    /// <summary>
    /// Read settings from A2L file. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is of a Boolean type.
    /// </summary>
    [SortOrder(1952)]
    [LocalizableDisplayName("READ_SETTINGS_A2L_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [LocalizableDescription("READ_SETTINGS_A2L_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
    [DependencyMaster("82601871-B214-42DE-AE66-DE9744B351B7")]
    [HelpIDAttribute(50360386)]
    public bool ReadCCPSettingsFromA2L
    {
      get
      {
        object getVal;
        // Reads device property ReadXCPSettingsFromA2L and treats any nonzero int as enabled.
        bool ret = platform.GetDevicePropertyValue("ReadXCPSettingsFromA2L", out getVal);
        platform.EvalBool(ret);
        return ((int)getVal != 0);
      }
      set
      {
        // Runs the Disconnected check before writing ReadXCPSettingsFromA2L.
        platform.CheckDeviceStateDisconnected();
        object dataObj = (value == true) ? 1 : 0;
        bool done = platform.SetDevicePropertyValue("ReadXCPSettingsFromA2L", dataObj);
        platform.EvalBool(done);
        if (PropertyChanged != null)
        {
          PropertyChanged(this, new PropertyChangedEventArgs("ReadCCPSettingsFromA2L"));
          // Also notifies PreferCCPSettingsFromA2L, whose getter is forced to false whenever this
          // setting is false, so its shown value can change with this write.
          PropertyChanged(this, new PropertyChangedEventArgs("PreferCCPSettingsFromA2L"));
        }
      }
    }
    bool IPmCCPSettingsAdvanced.ReadCCPSettingsFromA2L
    {
      get
      {
        // COM getter for ReadCCPSettingsFromA2L. It uses the same marshal-or-delegate pattern.
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<bool> instance = (bool () => ((IPmCCPSettingsAdvanced)this).ReadCCPSettingsFromA2L);
          return m_STAInvoker.Call(instance);
        }
        else
        {
          using(new AutomationFlag(true))
          {
            return this.ReadCCPSettingsFromA2L;
          }
        }
      }
      set
      {
          // COM setter for ReadCCPSettingsFromA2L. It marshals, then passes the configuration
          // gate, and then the public setter raises both A2L notifications.
          if (m_STAInvoker.InvokeRequired)
          {
              STAInvoker.STACallWrapperVoid<bool> instance = (bool a) => ((IPmCCPSettingsAdvanced)this).ReadCCPSettingsFromA2L = a;
              m_STAInvoker.Call(instance, value);
          }
          else
          {
              using (new AutomationFlag(true))
              {
                  // Check if configuration of the device extension is allowed
                  object[] dataArray = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                  if ((dataArray != null) && (dataArray.Length == 2) &&
                      (dataArray[0] is bool) && ((bool)dataArray[0] == false))
                  {
                      string message = dataArray[1] as string;
                      if (message != null)
                      {
                          throw new InvalidOperationException(message);
                      }
                  }

                  // Configuration is allowed, call property.
                  this.ReadCCPSettingsFromA2L = value;
              }
          }
      }
    }

    /// <summary>
    /// Prefer CCP settings. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is of a Boolean type.
    /// </summary>
    [SortOrder(1951)]
    [LocalizableDisplayName("PREFER_SETTINGS_A2L_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [LocalizableDescription("PREFER_SETTINGS_A2L_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
    [DependencyBinding("82601871-B214-42DE-AE66-DE9744B351B7", true)]
    [HelpIDAttribute(50491877)]
    public bool PreferCCPSettingsFromA2L
    {
      get
      {
        // Mirrors the ECU pair: while ReadCCPSettingsFromA2L is false the result is false and the
        // device is not asked for PreferXCPSettingsFromA2L.
        if (!ReadCCPSettingsFromA2L) return false;
        object getVal;
        bool ret = platform.GetDevicePropertyValue("PreferXCPSettingsFromA2L", out getVal);
        platform.EvalBool(ret);
        return ((int)getVal != 0);
      }
      set
      {
        // Order matches the ECU variant: first the Disconnected check, then the Read dependency,
        // then the write.
        platform.CheckDeviceStateDisconnected();
        if (!ReadCCPSettingsFromA2L)
        {
          // Raised when reading settings from A2L is off. The preference is not written and no
          // event is raised.
          throw new COMException(XcpResource.IDS_ERROR_NOT_ALLOWED_WHILE_READ_SETTINGS_FROM_A2L_IS_DEACTIVED);
        }
        object dataObj = (value == true) ? 1 : 0;
        bool done = platform.SetDevicePropertyValue("PreferXCPSettingsFromA2L", dataObj);
        platform.EvalBool(done);
        if (PropertyChanged != null)
        {
          PropertyChanged(this, new PropertyChangedEventArgs("PreferCCPSettingsFromA2L"));
        }
      }
    }
    bool IPmCCPSettingsAdvanced.PreferCCPSettingsFromA2L
    {
      get
      {
        // COM getter for PreferCCPSettingsFromA2L. The dependency on the Read setting is applied
        // inside the delegated public getter.
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<bool> instance = (bool () => ((IPmCCPSettingsAdvanced)this).PreferCCPSettingsFromA2L);
          return m_STAInvoker.Call(instance);
        }
        else
        {
          using(new AutomationFlag(true))
          {
            return this.PreferCCPSettingsFromA2L;
          }
        }
      }
      set
      {
          // COM setter for PreferCCPSettingsFromA2L. It marshals, then checks the AppDomain gate,
          // and only then reaches the public setter with its own checks.
          if (m_STAInvoker.InvokeRequired)
          {
              STAInvoker.STACallWrapperVoid<bool> instance = (bool a) => ((IPmCCPSettingsAdvanced)this).PreferCCPSettingsFromA2L = a;
              m_STAInvoker.Call(instance, value);
          }
          else
          {
              using (new AutomationFlag(true))
              {
                  // Check if configuration of the device extension is allowed
                  object[] dataArray = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
                  if ((dataArray != null) && (dataArray.Length == 2) &&
                      (dataArray[0] is bool) && ((bool)dataArray[0] == false))
                  {
                      string message = dataArray[1] as string;
                      if (message != null)
                      {
                          throw new InvalidOperationException(message);
                      }
                  }

                  // Configuration is allowed, call property.
                  this.PreferCCPSettingsFromA2L = value;
              }
          }
      }
    }

    /// <summary>
    /// Determines how signals are created. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is of the type torneTec.PlatformManagement.Automation.IPmCCPPageConcept.
    /// </summary>
    [SortOrder(450)]
    [LocalizableDisplayName("IDS_CATEGORY_PAGE_CONCEPT", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [LocalizableDescription("IDS_DESCRIPTION_PAGE_CONCEPT", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [HelpIDAttribute(50360381)]
    public CCPPageConcept PageConcept
    {
      get
      {
        // Returns the page concept object built in the constructor. ExpandableObjectConverter
        // shows its members as nested rows in the grid.
        return pageConcept;
      }
    }
    torneTec.PlatformManagement.Automation.IPmCCPPageConcept IPmCCPSettingsAdvanced.PageConcept
    {
      get
      {
        // COM getter returning the shared CCPPageConcept as IPmCCPPageConcept, marshalled through
        // the invoker when required.
        if (m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<torneTec.PlatformManagement.Automation.IPmCCPPageConcept> instance = (() => ((IPmCCPSettingsAdvanced)this).PageConcept);
          return m_STAInvoker.Call(instance);
        }
        else
        {
          using(new AutomationFlag(true))
          {
            return this.PageConcept;
          }
        }
      }
    }

    /// <summary>
    /// Byte order for CCP service data. This property requires torneTec.PlatformManagement.Automation.ConnectionState to be Disconnected. 
    /// The value of this property is of the type torneTec.PlatformManagement.Automation.ByteOrder.
    /// </summary>
    [SortOrder(1750)]
    [LocalizableDisplayName("BYTE_ORDER_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [LocalizableDescription("BYTE_ORDER_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
    [DependencyInvokeBinding("ConnectionState", ConnectionState.Disconnected)]
    [HelpIDAttribute(50360329)]
    public torneTec.PlatformManagement.Automation.ByteOrder ServiceByteOrder
    {
        get
      {
        object getVal;
        // Device property CCPByteOrder holds the order as text. The (string) cast accepts only a
        // string or null, and Translate then throws ArgumentException for any text other than
        // Intel or Motorola, or NullReferenceException for null.
        bool ret = platform.GetDevicePropertyValue("CCPByteOrder", out getVal);
        platform.EvalBool(ret);
        return Translate((string)getVal);
      }
      set
      {
        platform.CheckDeviceStateDisconnected();
        // Translation happens after the Disconnected check and before the write, so an unsupported
        // enum value throws ArgumentException and nothing is written.
        string strVal = Translate(value);
        // Unlike the boolean settings, this property is written as a string rather than as 1 or 0.
        bool ret = platform.SetDevicePropertyValue("CCPByteOrder", strVal);
        platform.EvalBool(ret);
        if (PropertyChanged != null)
        {
          // Raised after the write, using the public property name, for grid or binding listeners.
          PropertyChanged(this, new PropertyChangedEventArgs("ServiceByteOrder"));
        }
      }
    }
    #endregion
  }
}
