/*
 * Drives the platform through the calls a host makes and checks what comes back. Notification
 * methods, invoked by reflection, must return 0 and raise exactly one matching event. Device
 * property writes must raise a fixed, ordered list of property-change names. Raster,
 * variable-description and wizard requests must return providers, messages and pages of the
 * expected types. Each test builds its own PlatformFixture in a using block, so the platform is
 * disposed even when an assertion fails, and the tests record event names or values in lists and
 * compare them in order afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using torneTec.Common.MessageHandler;
using torneTec.Common.VariableFramework.RasterService.Messages;
using torneTec.Common.VariableFramework.RasterService.Provider.Ccp;
using torneTec.Common.VariableFramework.RasterService.Provider.HardwarePolling;
using torneTec.Common.VariableFramework.RasterService.Provider.OnChange;
using torneTec.Common.VariableFramework.VariableDescriptionModel;
using torneTec.ControlDesk.VariablesManagement.Interfaces;
using torneTec.ControlDeskSequenceController.Interfaces;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformObjects;
using torneTec.PlatformObjects.Common;
using torneTec.PlatformObjects.Controls;
using torneTec.PlatformObjects.Controls.InterfaceSelectionWizardPage;
using Xunit;
using MessageSeverity = torneTec.Common.MessageHandler.Severity;
using RasterSeverity = torneTec.Common.VariableFramework.RasterService.Messages.Severity;

namespace CCPDeviceExtension.Tests
{
    /// <summary>
    /// The host's calls into the platform: notifications, rasters, variable descriptions, wizards.
    /// </summary>
    public class HostCallTests
    {
        /// <summary>
        /// Each row names the interface that declares the notification method and the event that
        /// method must raise; the type is used only to look the method up by name.
        /// </summary>
        [Theory]
        [InlineData(typeof(IConnectionDeviceEvents), "OnPlatformConnected", "PlatformConnected")]
        [InlineData(typeof(IConnectionDeviceEvents), "OnPlatformDisconnected", "PlatformDisconnected")]
        [InlineData(typeof(IConnectionDeviceEvents), "OnPlatformPlugged", "PlatformPlugged")]
        [InlineData(typeof(IConnectionDeviceEvents), "OnPlatformUnplugged", "PlatformUnplugged")]
        [InlineData(typeof(ICalibrationDeviceEvents), "OnPlatformOnlineCalibrationStarted", "PlatformOnlineCalibrationStarted")]
        [InlineData(typeof(ICalibrationDeviceEvents), "OnPlatformOnlineCalibrationStarting", "PlatformOnlineCalibrationStarting")]
        [InlineData(typeof(ICalibrationDeviceEvents), "OnPlatformOnlineCalibrationStartingFailed", "PlatformOnlineCalibrationStartingFailed")]
        [InlineData(typeof(ICalibrationDeviceEvents), "OnPlatformOnlineCalibrationStopped", "PlatformOnlineCalibrationStopped")]
        [InlineData(typeof(IMeasurementDeviceEvents), "OnPlatformMeasurementDataLost", "PlatformMeasurementDataLost")]
        [InlineData(typeof(IMeasurementDeviceEvents), "OnPlatformMeasurementStarted", "PlatformMeasurementStarted")]
        [InlineData(typeof(IMeasurementDeviceEvents), "OnPlatformMeasurementStarting", "PlatformMeasurementStarting")]
        [InlineData(typeof(IMeasurementDeviceEvents), "OnPlatformMeasurementStartingFailed", "PlatformMeasurementStartingFailed")]
        [InlineData(typeof(IMeasurementDeviceEvents), "OnPlatformMeasurementStopped", "PlatformMeasurementStopped")]
        public void EachNotificationRaisesItsOwnEvent(Type observer, string notification, string expectedEvent)
        {
            using (var f = new PlatformFixture())
            {
                var raised = new List<string>();
                // Subscribes to every plain EventHandler<EventArgs> event on all three event
                // interfaces, so a notification that raised a neighbouring event, or raised its
                // own twice, would show up as an extra entry in raised. Events with other handler
                // types, such as PlatformMeasurementDataLossDetected with its timestamp, are left
                // out by the filter.
                foreach (var events in new[] { typeof(IConnectionEvents), typeof(ICalibrationEvents), typeof(IMeasurementEvents) })
                {
                    foreach (var e in events.GetEvents().Where(e => e.EventHandlerType == typeof(EventHandler<EventArgs>)))
                    {
                        // Each foreach iteration has its own e, so the lambda records the name of
                        // the event it was attached to, not the last one enumerated.
                        e.AddEventHandler(f.Platform, new EventHandler<EventArgs>((sender, args) =>
                        {
                            Assert.Same(f.Platform, sender);
                            raised.Add(e.Name);
                        }));
                    }
                }

                // Invoke with null passes no arguments, matching the parameterless notification
                // methods; the boxed return value is compared with 0 below.
                object result = observer.GetMethod(notification).Invoke(f.Platform, null);

                Assert.Equal(0, result);
                // Example: OnPlatformPlugged must leave raised as exactly ["PlatformPlugged"].
                Assert.Equal(new[] { expectedEvent }, raised);
            }
        }

        /// <summary>
        /// With 0 subscribers the call must still return 0 and no handler runs; with 3 subscribers
        /// and 1234.25, each handler adds the timestamp once, giving [1234.25, 1234.25, 1234.25].
        /// </summary>
        [Theory]
        [InlineData(0, 1.5)]
        [InlineData(3, 1234.25)]
        public void BufferOverflowHandsEverySubscriberTheTimestamp(int subscribers, double timestamp)
        {
            using (var f = new PlatformFixture())
            {
                var received = new List<double>();
                IMeasurementEvents events = f.Platform;
                for (int i = 0; i < subscribers; i++)
                {
                    events.PlatformMeasurementDataLossDetected += (sender, e) =>
                    {
                        Assert.Same(f.Platform, sender);
                        received.Add(e.Timestamp);
                    };
                }

                // The timestamp passed to the overflow notification must reach each subscriber of
                // PlatformMeasurementDataLossDetected unchanged, with the platform itself as
                // sender.
                int result = ((IMeasurementDeviceEvents)f.Platform).OnPlatformMeasurementBufferOverflowDetected(timestamp);

                Assert.Equal(0, result);
                Assert.Equal(Enumerable.Repeat(timestamp, subscribers), received);
            }
        }

        /// <summary>
        /// Each row is a device property, the value written to it, and the exact ordered property
        /// names that the platform and its CCPSettings must report; an empty array means no change
        /// event at all, as for QuickStartEnabled.
        /// </summary>
        [Theory]
        [InlineData("S_StatusVal", 0x81, new[] { "SessionStates", "ResourceProtectionStates", "Resources" }, new string[0])]
        [InlineData("StoreDAQEnabled", 1, new string[0], new[] { "PrepareQuickStart" })]
        [InlineData("QuickStartEnabled", 1, new string[0], new string[0])]
        public void DevicePropertyChangesRefreshTheDependentProperties(string deviceProperty, int value, string[] platformChanges, string[] settingsChanges)
        {
            using (var f = new PlatformFixture())
            {
                var platformChanged = new List<string>();
                var settingsChanged = new List<string>();
                ((INotifyPropertyChanged)f.Platform).PropertyChanged += (sender, e) => platformChanged.Add(e.PropertyName);
                // Both handlers are attached before the device write, so the lists capture only
                // the events that this write causes.
                f.Platform.CCPSettings.PropertyChanged += (sender, e) => settingsChanged.Add(e.PropertyName);

                // SetPropertyValue must report success, or the expected change lists would say
                // nothing.
                Assert.True(f.Device.SetPropertyValue(deviceProperty, value));

                Assert.Equal(platformChanges, platformChanged);
                Assert.Equal(settingsChanges, settingsChanged);
            }
        }

        /// <summary>
        /// The first row feeds two event channels and three messages of falling severity; the
        /// second feeds nothing and still expects all three providers, but no submitted message.
        /// </summary>
        [Theory]
        [InlineData(new[] { "10ms", "100ms" }, new[] { RasterSeverity.Error, RasterSeverity.Warning, RasterSeverity.Info },
            new[] { MessageSeverity.BaseException, MessageSeverity.BaseWarn, MessageSeverity.BaseInfo })]
        [InlineData(new string[0], new RasterSeverity[0], new MessageSeverity[0])]
        public void RasterProvidersComeInOrderAndReportTheProviderMessages(string[] channels, RasterSeverity[] severities, MessageSeverity[] expected)
        {
            using (var f = new PlatformFixture())
            {
                var a2l = new A2LData();
                a2l.EventChannels.AddRange(channels);
                // Messages are numbered by position, "message 0", "message 1" and so on, so the
                // loop below can match each submitted message to its source by index.
                a2l.Messages.AddRange(severities.Select((s, i) => new RasterMessage(s, "message " + i)));
                var container = new VariableDescriptionContainer(a2l);

                // The A2L data reaches the platform wrapped twice, in VariableDescription and then
                // LegacyVariableDescription; ToArray fixes the sequence so its order can be
                // checked.
                var providers = f.Platform.ProvideRasterProviders(new LegacyVariableDescription(new VariableDescription(container))).ToArray();

                // The order is fixed: the CCP provider first, whose group names are the event
                // channels, then the on-change and hardware-polling providers, both holding the
                // very container built above.
                Assert.Equal(3, providers.Length);
                Assert.Equal(channels, Assert.IsType<CcpRasterProvider>(providers[0]).Groups.Names);
                Assert.Same(container, Assert.IsType<OnChangeRasterProvider>(providers[1]).Container);
                Assert.Same(container, Assert.IsType<HardwarePollingRasterProvider>(providers[2]).Container);
                List<BaseMessage> submitted = f.Platform.MessageWrapper.Submitted;
                // Raster severities map one to one, in the order the messages were added: Error to
                // BaseException, Warning to BaseWarn, Info to BaseInfo.
                Assert.Equal(expected.ToList(), submitted.Select(m => m.Severity).ToList());
                for (int i = 0; i < submitted.Count; i++)
                {
                    // Every submitted message carries the platform module number and the same
                    // sub-module number and message code, with the raster message text as its
                    // single parameter.
                    Assert.Equal(DeviceExtensionBase.PlatformModuleNumber, submitted[i].MainModuleNumber);
                    Assert.Equal(20, submitted[i].SubModuleNumber);
                    Assert.Equal(445, submitted[i].MessageCode);
                    Assert.Equal(new[] { "message " + i }, submitted[i].Parameters);
                }
            }
        }

        /// <summary>
        /// Runs once with A2L data in the container and once with null data.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OnlyA2LDescriptionsAreAcceptedAndDeletingClearsTheDevice(bool withA2LData)
        {
            using (var f = new PlatformFixture())
            {
                var container = new VariableDescriptionContainer(withA2LData ? new A2LData() : null);
                var context = new CSCContextDeleteVariableDescription();
                // The device is given a description first, so the later null check shows that
                // cleanup cleared it rather than that it was never set.
                f.Device.PutVariableDescription(container, null);

                // Only a container holding A2L data is supported.
                Assert.Equal(withA2LData, f.Platform.SupportVariableDescription(container));

                ((ISupportingCleanUpOnDeleteVariableDescription)f.Platform).CleanUpOnDeleteVariableDescription(context);

                // Cleanup clears the device's description and hands it the delete context in both
                // rows, whether or not the description was supported.
                Assert.Null(f.Device.VariableDescription);
                Assert.Same(context, f.Device.VariableDescriptionContext);
            }
        }

        /// <summary>
        /// Rows cover the connect wizard, the settings wizard with two command IDs, and an enum
        /// value with no named member.
        /// </summary>
        [Theory]
        [InlineData(WizardPurpose.ConnectWizard, 41051)]
        [InlineData(WizardPurpose.SettingsWizard, 41051)]
        [InlineData(WizardPurpose.SettingsWizard, 41050)]
        [InlineData((WizardPurpose)7, 41051)]
        public void WizardPagesFollowThePurposeAndCommand(WizardPurpose purpose, int commandID)
        {
            using (var f = new PlatformFixture())
            {
                PmMemorySegments segments = f.Platform.MemorySegments;
                // Flash is added before RAM, yet the control below must list RAM first, so what
                // the control shows is not simply the definition order.
                segments.Definitions.Add(new MemorySegment("Flash", 0x8000, 0x100));
                segments.Definitions.Add(new MemorySegment("RAM", 0x1000, 0x40));

                object[] pages = f.Platform.ProvideWizardPages(purpose, commandID);

                // The connect wizard ignores the command ID and returns two pages: interface
                // selection bound to the platform's InterfaceSelection, then the platform name
                // page.
                if (purpose == WizardPurpose.ConnectWizard)
                {
                    Assert.Equal(2, pages.Length);
                    Assert.Same(f.Platform.InterfaceSelection, Assert.IsType<InterfaceSelectionWizardPage>(pages[0]).Data);
                    Assert.Same(f.Platform, Assert.IsType<PlatformNameWizardPage>(pages[1]).Platform);
                }
                else if (purpose == WizardPurpose.SettingsWizard && commandID == 41051)
                {
                    // The settings wizard yields a single memory-segments page only for command
                    // 41051, and that control holds the platform's own PmMemorySegments object.
                    var control = Assert.IsType<MemorySegmentsControl>(Assert.Single(pages));
                    Assert.Same(segments, control.MemorySegments);
                    Assert.Equal(new[] { "RAM", "Flash" }, control.MemorySegments.Collection.Select(s => s.Name));
                }
                else
                {
                    // Any other purpose or command, including 41050 and the undefined value 7,
                    // returns null rather than an empty array.
                    Assert.Null(pages);
                }
            }
        }
    }
}
