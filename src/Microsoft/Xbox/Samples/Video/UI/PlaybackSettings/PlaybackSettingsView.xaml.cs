/*
 * Code-behind for the playback settings view; it only loads its XAML layout.
 */
namespace Microsoft.Xbox.Samples.Video.UI.PlaybackSettings
{
    public partial class PlaybackSettingsView
    {
        public PlaybackSettingsView()
        {
            InitializeComponent();
        }
    }
}
