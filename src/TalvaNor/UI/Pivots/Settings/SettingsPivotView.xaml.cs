using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using Microsoft.Xbox.Samples.Video.UI;

using Microsoft.Xbox.Samples.Video.Services;


namespace TalvaNor.UI.Pivots.Settings
{
    public partial class SettingsPivotView : CoreView
    {
        /// <summary>
        /// Code-behind for the settings pivot; all layout and bindings come from the XAML loaded
        /// here.
        /// </summary>
        public SettingsPivotView()
        {
            InitializeComponent();
        }
    }
}
