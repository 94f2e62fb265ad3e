/*
 * Code-behind for the advertisement list item view; it only loads its markup.
 */
namespace Microsoft.Xbox.Samples.Video.UI.SharedItemViews.Advertisement
{
    public partial class AdvertisementListLayoutItemView : CoreView
    {
        public AdvertisementListLayoutItemView()
        {
            InitializeComponent();
        }
    }
}
