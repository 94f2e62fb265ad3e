using System;
using System.Diagnostics;
using System.Windows.Threading;

namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    /// <summary>
    /// Calls to these methods are removed from builds where DEBUG is not defined.
    /// </summary>
    public static class StopWatch
    {
        [Conditional("DEBUG")]
        public static void Start()
        {
        }

        [Conditional("DEBUG")]
        public static void Stop()
        {
        }

        [Conditional("DEBUG")]
        public static void Lap(string label)
        {
        }
    }

    /// <summary>
    /// Helper Class for Timer Functionality...
    /// </summary>
    public static class DispatcherTimerHelper
	{
        /// <summary>
        /// Run delegate function(void) on designated user interface dispatcher thread after specified time in seconds.
        /// </summary>
        public static DispatcherTimer On(this TimeSpan fromSeconds, Action action)
		{
			// The timer fires once: Stop runs after the action inside the first Tick. If the
			// action throws, Stop is skipped and the timer keeps ticking. Tick is raised on the
			// dispatcher thread that created the timer.
			var timer = new DispatcherTimer {Interval = fromSeconds};
			timer.Tick += (s, args) =>
			{
				action();
				timer.Stop();
			};

			timer.Start();
			return timer;
		}

		/// <summary>
		/// Run delegate function(void) with parameters on designated user interface dispatcher thread after specified time in seconds.
		/// </summary>
		public static void On(TimeSpan fromSeconds, Delegate action, object[] actionArgs)
		{
			// The arguments are bound late through DynamicInvoke, so a wrong count or wrong types
			// fails only when the timer ticks. The timer is not returned, so the caller cannot
			// cancel it.
			var timer = new DispatcherTimer { Interval = fromSeconds };
			timer.Tick += (s, args) =>
				{
					action.DynamicInvoke(actionArgs);
					timer.Stop();
				};

			timer.Start();
		}

		/// <summary>
		/// Run delegate function(void) on designated user interface dispatcher thread every specified time in seconds.
		/// </summary>
		public static DispatcherTimer RepeatEvery(TimeSpan fromSeconds, Action action, bool enableTimer=true)
		{
			var timer = new DispatcherTimer { Interval = fromSeconds };
			timer.Tick += (s, args) =>
				{
					action();
				};
			// With enableTimer false, the caller must call Start on the returned timer. It repeats
			// until someone calls Stop.
			if(enableTimer)
				timer.Start();
			return timer;
		}

		/// <returns>DispatcherTimer, in case if you need</returns>
		public static DispatcherTimer RepeatEvery(TimeSpan fromSeconds, Delegate action, object[] actionArgs)
		{
			var timer = new DispatcherTimer { Interval = fromSeconds };
			timer.Tick += (s, args) =>
			{
				action.DynamicInvoke(actionArgs);
			};
			timer.Start();
			return timer;
		}
	}
}
