using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI.Pivots.Channels
{
    public partial class ChannelsPivotView
    {        
        /// <summary>
        /// Has no code-behind logic beyond loading its markup.
        /// </summary>
        public ChannelsPivotView()
        {
            InitializeComponent();
        }
    }
}
