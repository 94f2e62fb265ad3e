/*
 * Games channel stream item; it adds nothing to the base item.
 */
using TalvaNor.Services;

namespace TalvaNor.UI.SharedItemViews.GamesChannel
{
    public class GamesStreamItemViewModel : StreamItemViewModelBase
    {
        public GamesStreamItemViewModel(Stream stream)
            : base(stream)
        {

        }
    }
}
