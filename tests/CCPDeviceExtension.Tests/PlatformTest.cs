using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using torneTec.PlatformManagement.Automation;

namespace CCPDeviceExtension.Tests
{
    /// <summary>
    /// A test with its own platform, joined to the device stand-in the way the host joins it.
    /// </summary>
    public abstract class PlatformTest : IDisposable
    {
        internal readonly PlatformFixture f = new PlatformFixture();

        /// <summary>
        /// Disposes the platform of the test.
        /// </summary>
        public void Dispose()
        {
            f.Dispose();
        }
    }

    /// <summary>
    /// Reads and writes a setting of a sub-object that automation reaches, through its IPm…
    /// interface (automation) or its public property (grid).
    /// </summary>
    internal static class Setting
    {
        private static readonly Dictionary<string, Func<IPmCCPPlatform, object>> owners = new Dictionary<string, Func<IPmCCPPlatform, object>>
        {
            ["settings"] = p => p.CCPSettings,
            ["master"] = p => p.CCPSettings.MasterIdentifier,
            ["slave"] = p => p.CCPSettings.SlaveIdentifier,
            ["checksum"] = p => p.CCPSettings.ChecksumCalculation,
            ["seedkey"] = p => p.CCPSettings.SeedAndKeySettings,
            ["advanced"] = p => p.CCPSettings.Advanced,
            ["logging"] = p => p.CCPSettings.Advanced.ProtocolLayerLogging,
            ["timeouts"] = p => p.CCPSettings.Advanced.TimeoutSettings,
            ["reference"] = p => p.CCPSettings.Advanced.PageConcept.ReferencePage,
            ["working"] = p => p.CCPSettings.Advanced.PageConcept.WorkingPage,
            ["general"] = p => p.GeneralSettings,
        };

        /// <summary>
        /// The property as automation (its IPm… interface) or the grid (the class) sees it.
        /// </summary>
        private static PropertyInfo Find(object target, string property, bool automated)
        {
            Type type = automated ? Array.Find(target.GetType().GetInterfaces(), i => i.Namespace == typeof(IPmCCPSettings).Namespace && i.GetProperty(property) != null) : target.GetType();
            return type.GetProperty(property);
        }

        public static object Get(IPmCCPPlatform platform, string owner, string property)
        {
            object target = owners[owner](platform);
            return Find(target, property, true).GetValue(target);
        }

        public static void Set(IPmCCPPlatform platform, string owner, string property, object value, bool automated)
        {
            object target = owners[owner](platform);
            Invoke(() => Find(target, property, automated).SetValue(target, value));
        }

        /// <summary>
        /// A write of its current value back through each explicit IPm… setter of the settings.
        /// </summary>
        public static List<Action> AutomationWrites(IPmCCPPlatform platform)
        {
            var writes = new List<Action>();
            foreach (Func<IPmCCPPlatform, object> owner in owners.Values)
            {
                object target = owner(platform);
                foreach (Type i in target.GetType().GetInterfaces())
                {
                    foreach (PropertyInfo p in i.Namespace == typeof(IPmCCPSettings).Namespace ? i.GetProperties() : new PropertyInfo[0])
                    {
                        if (p.CanWrite)
                        {
                            writes.Add(() => Invoke(() => p.SetValue(target, p.GetValue(target))));
                        }
                    }
                }
            }
            return writes;
        }

        private static void Invoke(Action reflected)
        {
            try
            {
                reflected();
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
