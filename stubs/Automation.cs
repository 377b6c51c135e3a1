// Stand-in for the maker's automation helpers (torneTec.Common.Automation, the tool-automation
// reentrancy lock and the configuration store). Not the maker's code: a plain replacement that
// lets the plug-in run outside its host program.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace torneTec.Common.Automation
{
    /// <summary>
    /// Marks the current thread as running an automation call until the flag is disposed.
    /// </summary>
    public class AutomationFlag : IDisposable
    {
        [ThreadStatic]
        private static bool current;

        private readonly bool previous;

        private bool disposed;

        /// <summary>
        /// Sets the flag for this thread; Dispose restores the state it found.
        /// </summary>
        public AutomationFlag(bool automated)
        {
            previous = current;
            current = automated;
        }

        /// <summary>
        /// True while an automation scope is open on this thread.
        /// </summary>
        internal static bool IsSet
        {
            get { return current; }
        }

        /// <summary>
        /// Restores the previous state of the flag.
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                current = previous;
                disposed = true;
            }
        }
    }

    /// <summary>
    /// Runs calls on the thread (and its synchronization context) that created the invoker.
    /// </summary>
    public class STAInvoker
    {
        public delegate T STACallWrapper<T>();

        public delegate TResult STACallWrapper<TResult, TArg>(TArg arg);

        public delegate void STACallWrapperVoid();

        public delegate void STACallWrapperVoid<T>(T arg);

        private readonly Thread thread;

        private readonly SynchronizationContext context;

        /// <summary>
        /// Remembers the creating thread and its synchronization context.
        /// </summary>
        public STAInvoker()
        {
            thread = Thread.CurrentThread;
            context = SynchronizationContext.Current;
        }

        /// <summary>
        /// True when called from another thread than the one that created the invoker.
        /// </summary>
        public bool InvokeRequired
        {
            get { return Thread.CurrentThread != thread; }
        }

        public T Call<T>(STACallWrapper<T> method)
        {
            T result = default(T);
            Run(() => result = method());
            return result;
        }

        public TResult Call<TResult, TArg>(STACallWrapper<TResult, TArg> method, TArg arg)
        {
            TResult result = default(TResult);
            Run(() => result = method(arg));
            return result;
        }

        public void Call(STACallWrapperVoid method)
        {
            Run(() => method());
        }

        public void Call<T>(STACallWrapperVoid<T> method, T arg)
        {
            Run(() => method(arg));
        }

        private void Run(Action action)
        {
            if (!InvokeRequired)
            {
                action();
                return;
            }
            if (context == null)
            {
                throw new InvalidOperationException("The creating thread has no synchronization context to marshal the call to.");
            }
            Exception error = null;
            context.Send(state =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
            }, null);
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }
    }
}

namespace torneTec.ControlDesk.ReentrancyLib.Sync
{
    /// <summary>
    /// The process-wide lock that tool automation calls hold.
    /// </summary>
    public static class ReentrancyLock
    {
        private static readonly object toolAutomationLock = new object();

        /// <summary>
        /// Takes the lock; it is held until the result is disposed.
        /// </summary>
        public static IDisposable GetToolautomationLock()
        {
            Monitor.Enter(toolAutomationLock);
            return new Releaser();
        }

        private sealed class Releaser : IDisposable
        {
            private bool released;

            public void Dispose()
            {
                if (!released)
                {
                    released = true;
                    Monitor.Exit(toolAutomationLock);
                }
            }
        }
    }
}

namespace torneTec.PlatformObjects.Common
{
    /// <summary>
    /// Integer settings by section and key, held in memory; the host writes them.
    /// </summary>
    public class ConfigurationAccess
    {
        private static readonly Dictionary<string, int> store = new Dictionary<string, int>();

        public static ConfigurationAccess CreateInstance()
        {
            return new ConfigurationAccess();
        }

        /// <summary>
        /// Returns the stored value, or the default when the key is absent.
        /// </summary>
        public int ReadInt32(string section, string key, int defaultValue)
        {
            lock (store)
            {
                int value;
                return store.TryGetValue(section + "\\" + key, out value) ? value : defaultValue;
            }
        }

        /// <summary>
        /// Stores a value for the host.
        /// </summary>
        public void WriteInt32(string section, string key, int value)
        {
            lock (store)
            {
                store[section + "\\" + key] = value;
            }
        }
    }
}
