/*
 * View model for a stream search result; it adds a game image, taken once at construction from the
 * stream's game art at a custom 40 by 24 size.
 */
using TalvaNor.Services;


namespace TalvaNor.UI.SharedItemViews.Search
{
    /// <summary>
    /// SearchStreamItemViewModel
    /// </summary>
    public class SearchStreamItemViewModel : StreamItemViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SearchStreamItemViewModel(Stream stream)
            : base(stream)
        {
            GameImage = stream.GetGameArt().Custom(40, 24);
        }

        public string GameImage { get; set; }
    }
}
