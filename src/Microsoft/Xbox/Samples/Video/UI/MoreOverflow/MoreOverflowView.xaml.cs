/*
 * Code-behind for the more-overflow view; it only initializes its XAML components.
 */
namespace Microsoft.Xbox.Samples.Video.UI.MoreOverflow
{
    public partial class MoreOverflowView : CoreView
    {
        public MoreOverflowView()
        {
            this.InitializeComponent();
        }
    }
}
