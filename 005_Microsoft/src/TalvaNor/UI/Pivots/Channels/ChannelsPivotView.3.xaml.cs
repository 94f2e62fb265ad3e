using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI.Pivots.Channels
{
    public partial class ChannelsPivotView : CoreView
    {
        /// <summary>
        /// Code-behind is only the XAML initialization.
        /// </summary>
        public ChannelsPivotView()
        {
            this.InitializeComponent();
        }
    }
}
