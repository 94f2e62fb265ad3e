using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Services.Messages;

namespace TalvaNor.Services
{
    public class TopGame : Microsoft.Xbox.Samples.Video.Models.CoreModel
    {
        public void NavigateToChannelsView()
        {
            // Sent on the default MvvmLight messenger; whichever recipient handles
            // NavigateToMessage receives this instance along with the page.
            Messenger.Default.Send(new NavigateToMessage(Microsoft.Xbox.Samples.Video.Services.Messages.Pages.ChannelsForGamePage, this));
        }

        public Game Game { get; set; }
        public int Channels { get; set; }
        public int Viewers { get; set; }
    }
}
