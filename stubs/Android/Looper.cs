// Stand-in for Android's main looper: the app's main thread, which runs the activity's lifecycle
// and everything posted to the UI.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper
    {
        static readonly Lazy<Looper> _main = new Lazy<Looper>(() => new Looper());
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _thread;

        public static Looper MainLooper => _main.Value;

        Looper()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        public void Post(Action action) => _queue.Add(action);

        /// <summary>
        /// Runs the action on the main thread and waits for it, passing on what it throws.
        /// </summary>
        public void Send(Action action)
        {
            if (IsCurrentThread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw new AggregateException(error);
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                // An exception from a posted action is written to the error stream and the loop
                // goes on, whereas on Android an uncaught exception on the main thread ends the
                // app.
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Unhandled on the main thread: " + e);
                }
            }
        }

        sealed class LooperContext : SynchronizationContext
        {
            readonly Looper _looper;
            public LooperContext(Looper looper) { _looper = looper; }
            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => _looper.Send(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>
    /// Android's Bundle carries saved keyed values, but this one has no members.
    /// </summary>
    public class Bundle
    {
    }
}
