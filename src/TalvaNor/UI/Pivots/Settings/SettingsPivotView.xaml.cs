/*
 * Code-behind for the settings pivot; it only loads its markup.
 */
using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI.Pivots.Settings
{
    public partial class SettingsPivotView : CoreView
    {
        public SettingsPivotView()
        {
            InitializeComponent();
        }
    }
}
