using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Controls.NuiBack;

namespace Microsoft.Xbox.Samples.Video.UI.UsageSetting
{
    public partial class UsageSettingView : CoreView
    {
        /// <summary>
        /// Code-behind for the usage setting page; behavior lives in the XAML and its view model.
        /// </summary>
        public UsageSettingView()
        {
            InitializeComponent();
        }
    }
}
