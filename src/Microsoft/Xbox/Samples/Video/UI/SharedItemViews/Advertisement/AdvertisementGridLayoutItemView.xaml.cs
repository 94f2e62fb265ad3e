/*
 * Code-behind for the advertisement grid item view; it only loads its XAML.
 */
namespace Microsoft.Xbox.Samples.Video.UI.SharedItemViews.Advertisement
{
    public partial class AdvertisementGridLayoutItemView
    {
        public AdvertisementGridLayoutItemView()
        {
            InitializeComponent();
        }
    }
}
