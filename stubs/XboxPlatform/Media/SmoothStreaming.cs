// Stands in for the smooth streaming media element: a grid holding the media element that would
// show the picture. Nothing is decoded.
using System.Windows.Controls;

namespace Microsoft.Web.Media.SmoothStreaming
{
    public class SmoothStreamingMediaElement : Control
    {
        public SmoothStreamingMediaElement()
        {
            var grid = new Grid();
            grid.Children.Add(new MediaElement());
            this.AddVisualChild(grid);
        }
    }
}
