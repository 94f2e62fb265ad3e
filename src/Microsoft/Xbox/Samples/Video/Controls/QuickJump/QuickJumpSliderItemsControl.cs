using System;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Xbox.Samples.Video.Controls.QuickJump
{
    /// <summary>
    /// Represents an items control constrained for the QuickJump slider.
    /// </summary>
    public class QuickJumpSliderItemsControl : ItemsControl
    {
        /// <summary>
        /// Duration of the timeline the items are laid out against; it defaults to zero.
        /// </summary>
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(TimeSpan), typeof(QuickJumpSliderItemsControl), new PropertyMetadata(TimeSpan.Zero));

        public QuickJumpSliderItemsControl()
        {
        }

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        public TimeSpan Duration
        {
            get { return (TimeSpan)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }
    }
}
