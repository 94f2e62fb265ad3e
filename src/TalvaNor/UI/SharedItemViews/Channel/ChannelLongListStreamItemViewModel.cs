/*
 * Channel list stream item that adds a game art image, obtained with Custom(40, 24), to the base
 * item's values.
 */
using TalvaNor.Services;

namespace TalvaNor.UI.SharedItemViews.Channel
{
    [TestShouldIgnorePropertyChanged]
    public class ChannelLongListStreamItemViewModel : StreamItemViewModelBase
    {


        public ChannelLongListStreamItemViewModel(Stream stream)
            : base(stream)
        {
            GameImage = stream.GetGameArt().Custom(40, 24);
        }

        public string GameImage { get; set; }
    }
}
