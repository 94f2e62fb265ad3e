using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Controls.GridLayout;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.UI;
using TalvaNor.Services;

namespace TalvaNor.UI.Pivots.Channels
{
    public partial class ChannelsPivotView : CoreView
    {
        /// <summary>
        /// Code-behind only loads the XAML; the grid and view all link come from the view model.
        /// </summary>
        public ChannelsPivotView()
        {
            InitializeComponent();
        }
    }
}
