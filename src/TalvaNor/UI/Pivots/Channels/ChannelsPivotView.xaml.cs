/*
 * Code-behind for the channels pivot view; it only loads its XAML layout.
 */
using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI.Pivots.Channels
{
    public partial class ChannelsPivotView : CoreView
    {
        public ChannelsPivotView()
        {
            InitializeComponent();
        }
    }
}
