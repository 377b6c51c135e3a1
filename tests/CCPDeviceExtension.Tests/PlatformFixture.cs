/*
 * Builds a platform joined to a device object: the device and a service container holding an
 * IVariablesManagement are created first, then the platform is created and given both through
 * Initialize. Read returns a device property by name, and Dispose disposes only the platform.
 */
using System;
using System.ComponentModel.Design;
using torneTec.Common.InterfaceDefinitions.DeviceInterfacesLib.CCP;
using torneTec.ControlDesk.VariablesManagement.Interfaces;
using torneTec.PlatformObjects;

namespace CCPDeviceExtension.Tests
{
    /// <summary>
    /// Creates a CCPPlatform and hands it the device stand-in the way the host does.
    /// </summary>
    internal sealed class PlatformFixture : IDisposable
    {
        public PlatformFixture()
        {
            Device = new CcpDevice();
            Services = new ServiceContainer();
            Services.AddService(typeof(IVariablesManagement), new VariablesManagement());
            Platform = new CCPPlatform();
            Platform.Initialize(Device, Services);
        }

        public CcpDevice Device { get; }

        public ServiceContainer Services { get; }

        public CCPPlatform Platform { get; }

        public object Read(string name)
        {
            object value;
            Device.GetPropertyValue(name, out value);
            return value;
        }

        public void Dispose()
        {
            Platform.Dispose();
        }
    }
}
