/*
 * Panel that places timeline markers across its width in proportion to their time over Duration,
 * and stretches any other child over the whole panel. On the first arrange it climbs the visual
 * tree to the nearest QuickJumpSliderItemsControl and binds Duration to it one way. Later Duration
 * changes trigger a new arrange. MarkerStyle is copied onto the children once, on Loaded.
 */
namespace Microsoft.Xbox.Samples.Video.Controls.QuickJump
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using Microsoft.Xbox.Controls;
    using Microsoft.Xbox.Samples.Video.Common.Helpers;

    public class QuickJumpSliderPanel : Panel
    {
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(QuickJumpSliderPanel), new PropertyMetadata(TimeSpan.Zero, OnDurationPropertyChanged));

        public static readonly DependencyProperty MarkerStyleProperty =
            DependencyProperty.Register("MarkerStyle", typeof(Style), typeof(QuickJumpSliderPanel), new PropertyMetadata(null));

        /// <summary>
        /// Set only after the binding succeeds; while no ancestor is found, each arrange tries
        /// again.
        /// </summary>
        private bool _isDurationBound;

        public TimeSpan Duration
        {
            get
            {
                return (TimeSpan)GetValue(DurationProperty);
            }

            set
            {
                SetValue(DurationProperty, value);
            }
        }

        /// <summary>
        /// The markers are placed against Duration, so a new one places them again.
        /// </summary>
        private static void OnDurationPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ((QuickJumpSliderPanel)o).InvalidateArrange();
        }

        public Style MarkerStyle
        {
            get
            {
                return (Style)GetValue(MarkerStyleProperty);
            }

            set
            {
                SetValue(MarkerStyleProperty, value);
            }
        }

        public QuickJumpSliderPanel()
        {
            this.Loaded += QuickJumpSliderPanel_Loaded;
        }

        private void QuickJumpSliderPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Only children present at Loaded get the style, and each child must be a
            // FrameworkElement for the loop's cast. A later MarkerStyle change is not applied.
            if (MarkerStyle != null)
            {
                foreach (FrameworkElement child in this.Children)
                {
                    child.Style = MarkerStyle;
                }
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (var child in Children)
            {
                child.Measure(availableSize);
            }

            // Reporting zero size leaves the panel's size to its parent. Measuring each child
            // still fills its DesiredSize, whose width ArrangeOverride uses for the markers.
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Done first so marker positions use the bound Duration rather than the default zero.
            this.EnsureDuration();

            double panelWidth = finalSize.Width;
            double panelHeight = finalSize.Height;

            foreach (var child in Children)
            {
                var marker = child as NuiTimelineMarker;
                if (marker != null)
                {
                    Rect rect = new Rect(
                        this.ConvertTimeToPosition(marker.Time, panelWidth),
                        0,
                        marker.DesiredSize.Width,
                        panelHeight);

                    // Arranged at its clamped position even when it is collapsed just below. With
                    // a Duration of 60 min, a marker at 50 min lasting 15 min ends at 65 and is
                    // hidden, as is one at -5 min.
                    marker.Arrange(rect);

                    // display the marker only if it is between 0 and duration
                    marker.Visibility = ((marker.Time + marker.Duration) > this.Duration) || 
                        (marker.Time < TimeSpan.Zero) ? 
                        Visibility.Collapsed : Visibility.Visible;
                }
                else
                {
                    child.Arrange(new Rect(new Point(0, 0), finalSize));
                }
            }

            return finalSize;
        }

        void EnsureDuration()
        {
            if (!this._isDurationBound)
            {
                QuickJumpSliderItemsControl itemsControl = null;

                // climb the visual tree and find the nearest template bound items control
                VisualTreeQueryHelper.ClimbVisualTree(this, (e) =>
                {
                    // Returning false ends the climb at the first QuickJumpSliderItemsControl; if
                    // none is met, itemsControl stays null from the last element tested.
                    itemsControl = e as QuickJumpSliderItemsControl;

                    return itemsControl == null;
                });

                if (itemsControl != null)
                {
                    var binding = new Binding("Duration")
                    {
                        Mode = BindingMode.OneWay,
                        Source = itemsControl
                    };

                    // The binding replaces any local Duration value; each value that flows in from
                    // the ancestor re-arranges the panel.
                    this.SetBinding(DurationProperty, binding);

                    this._isDurationBound = true;
                }
            }
        }

        private double ConvertTimeToPosition(TimeSpan time, double panelWidth)
        {
            return ConvertTimeToPostion(time, this.Duration, panelWidth);
        }

        /// <summary>
        /// Clamps time to the range 0 to duration and returns its share of panelWidth. For example,
        /// 15 min of 60 on an 800-wide panel gives 0.25 × 800 = 200, and 70 min gives 800.
        /// </summary>
        private double ConvertTimeToPostion(TimeSpan time, TimeSpan duration, double panelWidth)
        {
            if (time < TimeSpan.Zero)
            {
                time = TimeSpan.Zero;
            }
            else if (time > duration)
            {
                time = duration;
            }

            double prop = 0.0;

            double seconds = time.TotalSeconds;
            double maxSeconds = duration.TotalSeconds;
            // A zero or negative Duration leaves prop at 0, so every marker lands at the left edge
            // instead of dividing by zero.
            if (maxSeconds > double.Epsilon)
            {
                prop = seconds / maxSeconds;
            }

            return prop * panelWidth;
        }
    }
}
