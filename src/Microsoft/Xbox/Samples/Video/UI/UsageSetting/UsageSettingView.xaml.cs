/*
 * Code-behind for the usage setting page; it only loads its markup.
 */
namespace Microsoft.Xbox.Samples.Video.UI.UsageSetting
{
    public partial class UsageSettingView : CoreView
    {
        public UsageSettingView()
        {
            InitializeComponent();
        }
    }
}
