// Stands in for the console SDK's timeline: a position within a duration, with markers. Left and
// right on the focused timeline scrub it (to the next snappable marker that way, else by a
// twentieth of the duration); A ends the scrubbing. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Microsoft.Xbox.Controls
{
    public class ScrubbingEventArgs : EventArgs
    {
        public ScrubbingEventArgs(TimeSpan position)
        {
            this.Position = position;
        }

        public TimeSpan Position { get; private set; }
    }

    public class ScrubbingCompletedEventArgs : ScrubbingEventArgs
    {
        public ScrubbingCompletedEventArgs(TimeSpan position)
            : base(position)
        {
        }
    }

    public class NuiTimelineMarker : Control
    {
        public static readonly DependencyProperty TimeProperty =
            DependencyProperty.Register("Time", typeof(TimeSpan), typeof(NuiTimelineMarker), new PropertyMetadata(TimeSpan.Zero));

        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(NuiTimelineMarker), new PropertyMetadata(TimeSpan.Zero));

        public static readonly DependencyProperty IsSnappableProperty =
            DependencyProperty.Register("IsSnappable", typeof(bool), typeof(NuiTimelineMarker), new PropertyMetadata(true));

        public NuiTimelineMarker()
        {
            this.IsTabStop = false;
        }

        public TimeSpan Time
        {
            get { return (TimeSpan)this.GetValue(TimeProperty); }
            set { this.SetValue(TimeProperty, value); }
        }

        public TimeSpan Duration
        {
            get { return (TimeSpan)this.GetValue(DurationProperty); }
            set { this.SetValue(DurationProperty, value); }
        }

        public bool IsSnappable
        {
            get { return (bool)this.GetValue(IsSnappableProperty); }
            set { this.SetValue(IsSnappableProperty, value); }
        }
    }

    public class ChapterMarker : NuiTimelineMarker
    {
    }

    public class NuiTimeline : Control
    {
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(NuiTimeline), new PropertyMetadata(TimeSpan.Zero));

        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(TimeSpan), typeof(NuiTimeline), new PropertyMetadata(TimeSpan.Zero));

        public static readonly DependencyProperty MarkersProperty =
            DependencyProperty.Register("Markers", typeof(IList<NuiTimelineMarker>), typeof(NuiTimeline), new PropertyMetadata(null));

        public static readonly DependencyProperty IsScrubbingProperty =
            DependencyProperty.Register("IsScrubbing", typeof(bool), typeof(NuiTimeline), new PropertyMetadata(false));

        public static readonly DependencyProperty TimelineBaseWidthProperty =
            DependencyProperty.Register("TimelineBaseWidth", typeof(double), typeof(NuiTimeline), new PropertyMetadata(0.0));

        public NuiTimeline()
        {
            this.Loaded += (s, e) => this.TimelineBaseWidth = this.ActualWidth;
        }

        public event EventHandler<ScrubbingEventArgs> ScrubbingStarted;

        public event EventHandler<ScrubbingEventArgs> Scrubbing;

        public event EventHandler<ScrubbingCompletedEventArgs> ScrubbingCompleted;

        public TimeSpan Duration
        {
            get { return (TimeSpan)this.GetValue(DurationProperty); }
            set { this.SetValue(DurationProperty, value); }
        }

        public TimeSpan Position
        {
            get { return (TimeSpan)this.GetValue(PositionProperty); }
            set { this.SetValue(PositionProperty, value); }
        }

        public IList<NuiTimelineMarker> Markers
        {
            get { return (IList<NuiTimelineMarker>)this.GetValue(MarkersProperty); }
            set { this.SetValue(MarkersProperty, value); }
        }

        public bool IsScrubbing
        {
            get { return (bool)this.GetValue(IsScrubbingProperty); }
            private set { this.SetValue(IsScrubbingProperty, value); }
        }

        /// <summary>
        /// The width the whole duration spans: the timeline's own width.
        /// </summary>
        public double TimelineBaseWidth
        {
            get { return (double)this.GetValue(TimelineBaseWidthProperty); }
            private set { this.SetValue(TimelineBaseWidthProperty, value); }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || (e.Key != Key.Left && e.Key != Key.Right))
            {
                return;
            }

            e.Handled = true;
            if (!this.IsScrubbing)
            {
                this.IsScrubbing = true;
                if (this.ScrubbingStarted != null)
                {
                    this.ScrubbingStarted(this, new ScrubbingEventArgs(this.Position));
                }
            }

            this.Position = this.NextStop(e.Key == Key.Right);
            if (this.Scrubbing != null)
            {
                this.Scrubbing(this, new ScrubbingEventArgs(this.Position));
            }
        }

        protected override void OnGamePadButtonDown(GamePadButtonEventArgs e)
        {
            base.OnGamePadButtonDown(e);
            if (e.Handled || e.Button != GamePadButton.A || !this.IsScrubbing)
            {
                return;
            }

            e.Handled = true;
            this.IsScrubbing = false;
            if (this.ScrubbingCompleted != null)
            {
                this.ScrubbingCompleted(this, new ScrubbingCompletedEventArgs(this.Position));
            }
        }

        private TimeSpan NextStop(bool forward)
        {
            var position = this.Position;
            var snaps = (this.Markers ?? new NuiTimelineMarker[0]).Where(m => m.IsSnappable).Select(m => m.Time);
            var marker = forward ? snaps.Where(t => t > position).OrderBy(t => t) : snaps.Where(t => t < position).OrderByDescending(t => t);
            var step = TimeSpan.FromTicks(this.Duration.Ticks / 20);
            var next = marker.Any() ? marker.First() : forward ? position + step : position - step;
            return next < TimeSpan.Zero ? TimeSpan.Zero : next > this.Duration ? this.Duration : next;
        }
    }
}
