/*
 * Gives the timeline marker its own default style key, so a theme style can target this type.
 */
using Microsoft.Xbox.Controls;

namespace Microsoft.Xbox.Samples.Video.Controls.QuickJump
{
    public class QuickJumpSliderSegmentMarker : NuiTimelineMarker
    {
        public QuickJumpSliderSegmentMarker()
        {
            this.DefaultStyleKey = typeof(QuickJumpSliderSegmentMarker);
        }
    }
}
