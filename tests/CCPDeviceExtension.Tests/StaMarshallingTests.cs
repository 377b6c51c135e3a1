/*
 * Runs a platform fixture on a dedicated STA thread that pumps a custom synchronization context,
 * then calls Connect and Disconnect from thread-pool threads. The PlatformConnected handler
 * records which thread it ran on and whether the tool-automation lock was held at that moment. The
 * thread must be created and pumping before any call is made. `Complete` must run at the end so
 * that the pump loop ends and the thread can be joined.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using torneTec.ControlDesk.ReentrancyLib.Sync;
using torneTec.PlatformManagement.Automation;
using Xunit;

namespace CCPDeviceExtension.Tests
{
    /// <summary>
    /// Tests that share process-wide state (AppDomain data, the configuration store, the
    /// tool-automation lock) run one after the other.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class ProcessWideState
    {
        /// <summary>
        /// The name of the collection.
        /// </summary>
        public const string Name = "Process-wide state";
    }

    /// <summary>
    /// Joining the collection keeps this test from running alongside others that touch the same
    /// process-wide state.
    /// </summary>
    [Collection(ProcessWideState.Name)]
    public class StaMarshallingTests
    {
        [Fact]
        public async Task OffThreadCallsRunOnTheStaThreadUnderTheToolAutomationLock()
        {
            PlatformFixture f = null;
            var context = new PumpContext();
            var created = new ManualResetEventSlim();
            // The fixture is built on the STA thread while the pump context is current there, and
            // then that thread does nothing but pump.
            var sta = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(context);
                f = new PlatformFixture();
                created.Set();
                context.Run();
            });
            sta.SetApartmentState(ApartmentState.STA);
            sta.IsBackground = true;
            sta.Start();
            // If creation times out the test fails here, before `f`, which would still be null, is
            // used.
            Assert.True(created.Wait(5000));
            try
            {
                Thread ranOn = null;
                bool lockWasHeld = false;
                f.Platform.PlatformConnected += (s, e) =>
                {
                    ranOn = Thread.CurrentThread;
                    var started = new ManualResetEventSlim();
                    var taken = new ManualResetEventSlim();
                    // A second thread tries to take the tool-automation lock; if the handler's
                    // caller holds it, this thread blocks.
                    var taker = new Thread(() =>
                    {
                        started.Set();
                        using (ReentrancyLock.GetToolautomationLock())
                        {
                            taken.Set();
                        }
                    });
                    taker.IsBackground = true;
                    taker.Start();
                    // Waiting for `started` makes the 100 ms window start only once the taker is
                    // running, so a lock that is free counts as not held.
                    started.Wait(5000);
                    lockWasHeld = !taken.Wait(100);
                };
                var p = (IPmCCPPlatform)f.Platform;
                // Task.Run makes the call come from a thread other than the STA thread, so the
                // handler reaching `sta` shows the call was marshalled.
                await Within(Task.Run(() => p.Connect()));
                Assert.Same(sta, ranOn);
                Assert.True(lockWasHeld);
                await Within(Task.Run(() => p.Disconnect()));
                Assert.Equal(ConnectionState.Disconnected, f.Platform.ConnectionState);
            }
            finally
            {
                // Ending the queue lets `Run` finish so the STA thread exits and can be joined.
                context.Complete();
                Assert.True(sta.Join(5000));
            }
        }

        /// <summary>
        /// A synchronization context that runs what it is handed on the thread that calls Run.
        /// </summary>
        private sealed class PumpContext : SynchronizationContext
        {
            private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

            /// <summary>
            /// Posted work is only queued and runs later on the thread inside `Run`.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                queue.Add(() => d(state));
            }

            /// <summary>
            /// Send blocks the caller until the pump thread has run the delegate. `done` is set in
            /// a finally block, so a throwing delegate still releases the caller while the
            /// exception leaves `Run` on the pump thread.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state)
            {
                using (var done = new ManualResetEventSlim())
                {
                    queue.Add(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                    done.Wait();
                }
            }

            public void Run()
            {
                // GetConsumingEnumerable blocks while the queue is empty and ends only after
                // CompleteAdding, once every queued action has run.
                foreach (Action action in queue.GetConsumingEnumerable())
                {
                    action();
                }
            }

            public void Complete()
            {
                // After this call, adding to the queue throws `InvalidOperationException`, so no
                // Post or Send may follow it.
                queue.CompleteAdding();
            }
        }

        private static async Task Within(Task task)
        {
            // WhenAny returns whichever task finishes first, so this fails if the delay wins after
            // 5 seconds; the second await then rethrows any exception from the task itself.
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5000)));
            await task;
        }
    }
}
