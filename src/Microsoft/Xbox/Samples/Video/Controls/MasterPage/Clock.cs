/*
 * Shows the current short time, and each update schedules the next one through
 * DispatcherTimerHelper.On, just after the coming minute.
 */
namespace Microsoft.Xbox.Samples.Video.Controls.MasterPage
{
    using System;
    using System.Windows.Controls;

    using Microsoft.Xbox.Samples.Video.Common.Helpers;

    public class Clock : ContentControl
    {
        private const int SecondsInMinute = 60;

        public Clock()
        {
            this.DefaultStyleKey = typeof(Clock);

            this.OnUpdateContent();
        }

        private void StartTimerToUpdateContent()
        {
            // At hh:mm:45 the delay is 60 - 45 + 1 = 16 seconds, which lands one second past the
            // next minute.
            int delay = SecondsInMinute - DateTime.Now.Second + 1;
            DispatcherTimerHelper.On(TimeSpan.FromSeconds(delay), this.OnUpdateContent);
        }

        private void OnUpdateContent()
        {
            this.Content = DateTime.Now.ToShortTimeString();
            this.StartTimerToUpdateContent();
        }
    }
}
