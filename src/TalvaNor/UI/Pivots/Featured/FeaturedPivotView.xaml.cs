/*
 * Code-behind for the featured pivot view; it only initializes its XAML components.
 */
namespace TalvaNor.UI.Pivots.Featured
{
    using Microsoft.Xbox.Samples.Video.UI;

    public partial class FeaturedPivotView : CoreView
    {
        public FeaturedPivotView()
        {
            this.InitializeComponent();
        }
    }
}
