using System;
using System.Windows;
using Microsoft.Xbox.Controls;

namespace Microsoft.Xbox.Samples.Video.Controls.QuickJump
{
    /// <summary>
    /// Represents a timeline marker with associated text.
    /// </summary>
    public class QuickJumpSliderTextMarker : NuiTimelineMarker
    {
        /// <summary>
        /// Defines the <see cref="Text"/> property.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(String), typeof(QuickJumpSliderTextMarker), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickJumpSliderTextMarker"/> class.
        /// </summary>
        public QuickJumpSliderTextMarker() : this(TimeSpan.Zero)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickJumpSliderTextMarker"/> class with the specified time.
        /// </summary>
        public QuickJumpSliderTextMarker(TimeSpan time)
        {
            // DefaultStyleKey points at this type so the control picks up its own default template
            // instead of the base marker's.
            this.DefaultStyleKey = typeof(QuickJumpSliderTextMarker);
            this.Time = time;
            // Text markers are labels for quick seeking, so the timeline playhead does not snap to
            // them.
            this.IsSnappable = false;
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            // Defaults to an empty string, so a marker built without text reads as "" rather than
            // null.
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
