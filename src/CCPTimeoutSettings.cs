/*
 * Exposes two CCP timeouts in milliseconds, one for querying the build checksum and one for
 * commands, as device properties of the owning CCPPlatform. The explicit IPmCCPTimeoutSettings
 * members marshal to the STA thread when needed, reject writes when the AppDomain's
 * configuration-allowed slot says so, and forward to the public properties. Each public setter
 * requires a disconnected device, verifies the value under its own identifier, stores it under its
 * own device property name and raises PropertyChanged. ConnectionState supplies the value that
 * both timeouts' grid dependency bindings refer to.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.Common.Automation;
using torneTec.PlatformManagement.Automation;
using torneTec.Common.InterfaceDefinitions.ErrorManagement.ErrorCodes;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP.Enums;
using CDNGPlatformManagementInterfaces;

namespace torneTec.PlatformObjects
{	
	[ComVisible(true)]
	[ComDefaultInterface(typeof(global::torneTec.PlatformManagement.Automation.IPmCCPTimeoutSettings))]
	[Guid("DEF99140-12A7-4246-B43C-BFE4F13FECBA")]
	public class CCPTimeoutSettings : global::torneTec.PlatformManagement.Automation.IPmCCPTimeoutSettings, System.ComponentModel.INotifyPropertyChanged
	{	
		int global::torneTec.PlatformManagement.Automation.IPmCCPTimeoutSettings.BUILD_CHECKSUM
		{
			get
			{
				// Off the required thread, the interface getter is wrapped and re-entered through
				// m_STAInvoker rather than reading the device directly.
				if(m_STAInvoker.InvokeRequired)
				{
					global::torneTec.Common.Automation.STAInvoker.STACallWrapper<int> callFuncWrapper =  delegate()
						{
							return ((global::torneTec.PlatformManagement.Automation.IPmCCPTimeoutSettings)this).BUILD_CHECKSUM;
						};
					return m_STAInvoker.Call<int>(callFuncWrapper);
				}
				else
				{
					using(new torneTec.Common.Automation.AutomationFlag(true))
					{
						return BUILD_CHECKSUM;
					}
				}
			}
			set
			{
				if(m_STAInvoker.InvokeRequired)
				{
					global::torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int> callWrapper =  delegate(int val)
						{
							((global::torneTec.PlatformManagement.Automation.IPmCCPTimeoutSettings)this).BUILD_CHECKSUM = val;
						};
					m_STAInvoker.Call<int>(callWrapper, value);
				}
				else
				{
					using(new torneTec.Common.Automation.AutomationFlag(true))
					{
						// Pass if we aren't blocked and not connected, otherwise throw an exception.
						object[] allowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
						// A write is refused only for a two-element slot whose first element is
						// boolean false and whose second is a non-null string, which becomes the
						// exception message. Any other content lets the write proceed.
						if(null != allowed && 2 == allowed.Length && allowed[0] is bool && false == (bool)allowed[0])
						{
							string message = allowed[1] as string;
							if(null != message)
							{
								throw new InvalidOperationException(message);
							}
						}
	
						// Forwards to the public setter, which adds the disconnected check and
						// device verification.
						BUILD_CHECKSUM = value;
					}
				}
			}
		}

		int global::torneTec.PlatformManagement.Automation.IPmCCPTimeoutSettings.Commands
		{
			get
			{
				if(m_STAInvoker.InvokeRequired)
				{
					global::torneTec.Common.Automation.STAInvoker.STACallWrapper<int> callFuncWrapper =  delegate()
						{
							return ((global::torneTec.PlatformManagement.Automation.IPmCCPTimeoutSettings)this).Commands;
						};
					return m_STAInvoker.Call<int>(callFuncWrapper);
				}
				else
				{
					using(new torneTec.Common.Automation.AutomationFlag(true))
					{
						return Commands;
					}
				}
			}
			set
			{
				if(m_STAInvoker.InvokeRequired)
				{
					global::torneTec.Common.Automation.STAInvoker.STACallWrapperVoid<int> callWrapper =  delegate(int val)
						{
							((global::torneTec.PlatformManagement.Automation.IPmCCPTimeoutSettings)this).Commands = val;
						};
					m_STAInvoker.Call<int>(callWrapper, value);
				}
				else
				{
					using(new torneTec.Common.Automation.AutomationFlag(true))
					{
						// Pass if we aren't blocked and not connected, otherwise throw an exception.
						object[] allowed = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
						if(null != allowed && 2 == allowed.Length && allowed[0] is bool && false == (bool)allowed[0])
						{
							string message = allowed[1] as string;
							if(null != message)
							{
								throw new InvalidOperationException(message);
							}
						}
	
						Commands = value;
					}
				}
			}
		}

		/// <summary>
		/// Every explicit interface member consults this invoker to decide whether to marshal.
		/// </summary>
		private STAInvoker m_STAInvoker = new STAInvoker();
		public CCPTimeoutSettings(CCPPlatform platform)
		{
			this.platform = platform;
		}

		/// <summary>
		/// All reads and writes go through this platform, so it must be non-null before any
		/// property is used.
		/// </summary>
		private CCPPlatform platform = null;

		/// <summary>
		/// Hidden from the grid, this gives the DependencyInvokeBinding attributes on both timeouts
		/// a ConnectionState to read.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public torneTec.PlatformManagement.Automation.ConnectionState ConnectionState
		{
			get
			{
				torneTec.PlatformManagement.Automation.ConnectionState ret = torneTec.PlatformManagement.Automation.ConnectionState.Disconnected;
				// Any exception from the platform, including from a device without a connection
				// state or a null platform, leaves ret at Disconnected, so this getter does not
				// throw.
				try
				{
				   ret = platform.ConnectionState;
				}
				catch(System.Exception )
				{
				//expected exception because Devices do not have a ConnectionState in all cases so take the default that the dev is
				// disconnected
				}
				return ret;
			}
		}
		/// <summary>
		/// Maximum timeout in milliseconds for uploading the build checksum.
		/// </summary>

		[torneTec.Visualization.PropertyGrid.SortOrder(40)]
		[torneTec.Visualization.PropertyGrid.LocalizableDisplayName("TIMEOUT_CS_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
		[torneTec.Visualization.PropertyGrid.LocalizableDescription("TIMEOUT_CS_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
		[torneTec.Visualization.PropertyGrid.DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.Disconnected)]
		[torneTec.Visualization.HelpID(50360327)]
		[torneTec.Visualization.PropertyGrid.Unit("ms")]
		public int BUILD_CHECKSUM
		{
			get
			{
				/* return variable value */
				object ret;
				// The getter unboxes with (int), so TimeoutBuildChksum must hold a boxed int.
				bool result = platform.GetDevicePropertyValue("TimeoutBuildChksum", out ret);
				platform.EvalBool(result);
				return (int)ret;
			}
			set
			{
				/* check wether result is changeable now */
				platform.CheckDeviceStateDisconnected();

				// The value goes to verification exactly as given, with no masking or range
				// adjustment here.
				object val = value;
				object correctedVal = null;
				bool validationResult = true;
				try
				{
					((ICcpPlatformBase)platform.Device).VerifyPropertyValue((int)ehTimeout.nidTimeoutQueryBuildChecksum, val, ref correctedVal);
				}
				catch (Exception)
				{
					// Automated callers see the verification exception. Interactively it is
					// swallowed, nothing is stored, and PropertyChanged still fires below.
					if (platform.IsAutomated)
					{
						throw;
					}
					else
					{
						validationResult = false;
					}
				}

				if (validationResult)
				{
					// If verification returns a correction, automated callers get an
					// ArgumentException with no message, while interactive callers have the
					// corrected value stored in place of theirs.
					if (correctedVal != null)
					{
						if (platform.IsAutomated)
						{
							throw new ArgumentException();
						}
						else
						{
							val = correctedVal;
						}
					}

					/* set variable value */
					validationResult = platform.SetDevicePropertyValue("TimeoutBuildChksum", val);
					platform.EvalBool(validationResult);
				}

				// Raised after every setter run that gets past the disconnected check and
				// verification, including runs where nothing was stored.
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BUILD_CHECKSUM"));
				}
			}
		}

		/// <summary>
		/// Maximum timeout in milliseconds for uploading commands from host, slave or both.
		/// </summary>

		[torneTec.Visualization.PropertyGrid.SortOrder(50)]
		[torneTec.Visualization.PropertyGrid.LocalizableDisplayName("TIMEOUT_CMD_name", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
		[torneTec.Visualization.PropertyGrid.LocalizableDescription("TIMEOUT_CMD_descr", "torneTec.PlatformObjects.Properties.Resources", "torneTec.Platform.CCPDeviceExtension")]
		[torneTec.Visualization.PropertyGrid.DependencyInvokeBinding("ConnectionState", torneTec.PlatformManagement.Automation.ConnectionState.Disconnected)]
		[torneTec.Visualization.HelpID(50360328)]
		[torneTec.Visualization.PropertyGrid.Unit("ms")]
		public int Commands
		{
			get
			{
				/* return variable value */
				object ret;
				// Command timeouts live under the device property Timeout, separate from
				// TimeoutBuildChksum, and are unboxed as int in the same way.
				bool result = platform.GetDevicePropertyValue("Timeout", out ret);
				platform.EvalBool(result);
				return (int)ret;
			}
			set
			{
				/* check wether result is changeable now */
				platform.CheckDeviceStateDisconnected();

				object val = value;
				object correctedVal = null;
				bool validationResult = true;
				try
				{
					((ICcpPlatformBase)platform.Device).VerifyPropertyValue((int)ehTimeout.nidTimeout, val, ref correctedVal);
				}
				catch (Exception)
				{
					if (platform.IsAutomated)
					{
						throw;
					}
					else
					{
						validationResult = false;
					}
				}

				// The store and EvalBool run only when verification neither threw nor was
				// swallowed.
				if (validationResult)
				{
					if (correctedVal != null)
					{
						if (platform.IsAutomated)
						{
							throw new ArgumentException();
						}
						else
						{
							val = correctedVal;
						}
					}

					/* set variable value */
					validationResult = platform.SetDevicePropertyValue("Timeout", val);
					platform.EvalBool(validationResult);
				}

				// Fires even when an interactive verification failure skipped the store.
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Commands"));
				}
			}
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
	}
}
