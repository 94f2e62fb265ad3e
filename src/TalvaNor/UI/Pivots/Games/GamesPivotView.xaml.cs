/*
 * Code-behind for the games pivot view; it only loads its XAML.
 */
using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI.Pivots.Games
{
    public partial class GamesPivotView : CoreView
    {
        public GamesPivotView()
        {
            InitializeComponent();
        }
    }
}
