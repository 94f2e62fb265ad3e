// Stands in for the console's XAML runtime: the UI thread's dispatcher queue and its timers, and
// the clock they go by, which a test may move on. The shell (stubs/XboxHost) runs the queue on its
// UI thread.
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public sealed class DispatcherOperation
    {
        internal DispatcherOperation(Delegate method, object[] args)
        {
            this.Method = method;
            this.Args = args;
        }

        internal Delegate Method { get; private set; }

        internal object[] Args { get; private set; }
    }

    public sealed class Dispatcher
    {
        private readonly Queue<DispatcherOperation> queue = new Queue<DispatcherOperation>();
        private readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();
        private readonly AutoResetEvent signal = new AutoResetEvent(false);
        private Thread thread;
        private TimeSpan advanced;

        internal Dispatcher()
        {
        }

        /// <summary>
        /// Raised for an exception that escapes a queued operation or a timer.
        /// </summary>
        public event EventHandler<UnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Makes the calling thread the UI thread that runs the queue.
        /// </summary>
        public void AttachToCurrentThread()
        {
            this.thread = Thread.CurrentThread;
            lock (this.queue)
            {
                this.queue.Clear();
                this.timers.Clear();
            }
        }

        /// <summary>
        /// The clock that the timers and the shell's wait go by: the system's time, moved on by
        /// Advance.
        /// </summary>
        public DateTime Now
        {
            get { return DateTime.UtcNow + this.advanced; }
        }

        /// <summary>
        /// Moves the clock on by the span, as if that much time had passed.
        /// </summary>
        public void Advance(TimeSpan span)
        {
            this.advanced += span;
            this.signal.Set();
        }

        public bool CheckAccess()
        {
            return this.thread == null || this.thread == Thread.CurrentThread;
        }

        public DispatcherOperation BeginInvoke(Action a)
        {
            return this.BeginInvoke((Delegate)a, new object[0]);
        }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args)
        {
            var operation = new DispatcherOperation(d, args);
            lock (this.queue)
            {
                this.queue.Enqueue(operation);
            }

            this.signal.Set();
            return operation;
        }

        /// <summary>
        /// Timers started and not yet fired whose first tick is due within the given span.
        /// </summary>
        public bool HasTimerDueWithin(TimeSpan span)
        {
            lock (this.queue)
            {
                var limit = this.Now + span;
                foreach (var timer in this.timers)
                {
                    if (timer.TickCount == 0 && timer.Due <= limit)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Runs one queued operation, else one due timer; false when there was nothing to run.
        /// </summary>
        public bool RunOne()
        {
            DispatcherOperation operation = null;
            DispatcherTimer dueTimer = null;
            lock (this.queue)
            {
                if (this.queue.Count > 0)
                {
                    operation = this.queue.Dequeue();
                }
                else
                {
                    var now = this.Now;
                    foreach (var timer in this.timers)
                    {
                        if (timer.Due <= now && (dueTimer == null || timer.Due < dueTimer.Due))
                        {
                            dueTimer = timer;
                        }
                    }
                }
            }

            try
            {
                if (operation != null)
                {
                    operation.Method.DynamicInvoke(operation.Args);
                    return true;
                }

                if (dueTimer != null)
                {
                    dueTimer.Fire();
                    return true;
                }
            }
            catch (Reflection.TargetInvocationException exception)
            {
                this.OnUnhandled(exception.InnerException ?? exception);
                return true;
            }
            catch (Exception exception)
            {
                this.OnUnhandled(exception);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Waits up to the timeout for a new operation or the next timer.
        /// </summary>
        public void WaitForWork(TimeSpan timeout)
        {
            DateTime? next = null;
            lock (this.queue)
            {
                if (this.queue.Count > 0)
                {
                    return;
                }

                foreach (var timer in this.timers)
                {
                    if (next == null || timer.Due < next.Value)
                    {
                        next = timer.Due;
                    }
                }
            }

            if (next != null)
            {
                var untilTimer = next.Value - this.Now;
                if (untilTimer < timeout)
                {
                    timeout = untilTimer < TimeSpan.Zero ? TimeSpan.Zero : untilTimer;
                }
            }

            this.signal.WaitOne(timeout);
        }

        private void OnUnhandled(Exception exception)
        {
            var args = new UnhandledExceptionEventArgs(exception, false);
            if (Application.Current != null && Application.Current.ReportUnhandledException(exception))
            {
                return;
            }

            if (this.UnhandledException != null)
            {
                this.UnhandledException(this, args);
            }
            else
            {
                throw new InvalidOperationException("Unhandled exception on the UI thread", exception);
            }
        }

        internal void AddTimer(DispatcherTimer timer)
        {
            lock (this.queue)
            {
                if (!this.timers.Contains(timer))
                {
                    this.timers.Add(timer);
                }
            }

            this.signal.Set();
        }

        internal void RemoveTimer(DispatcherTimer timer)
        {
            lock (this.queue)
            {
                this.timers.Remove(timer);
            }
        }
    }

    public class DispatcherTimer
    {
        public TimeSpan Interval { get; set; }

        public bool IsEnabled { get; private set; }

        public event EventHandler Tick;

        internal DateTime Due { get; private set; }

        internal int TickCount { get; private set; }

        public void Start()
        {
            this.IsEnabled = true;
            this.TickCount = 0;
            this.Due = Deployment.Current.Dispatcher.Now + this.Interval;
            Deployment.Current.Dispatcher.AddTimer(this);
        }

        public void Stop()
        {
            this.IsEnabled = false;
            Deployment.Current.Dispatcher.RemoveTimer(this);
        }

        internal void Fire()
        {
            this.TickCount++;
            this.Due = Deployment.Current.Dispatcher.Now + (this.Interval > TimeSpan.Zero ? this.Interval : TimeSpan.FromMilliseconds(1));
            if (this.Tick != null)
            {
                this.Tick(this, EventArgs.Empty);
            }
        }
    }
}
