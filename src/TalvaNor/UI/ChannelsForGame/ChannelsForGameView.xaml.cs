/*
 * Code-behind for the channels-for-game page. It defers focus onto continuousList at construction
 * and sends a discovery event for the directory location each time the page loads. When the user
 * leaves by going back, it clears the list's stored focus index.
 */
using System.Windows;
using System.Windows.Navigation;
using TalvaNor.Services.Logging;

namespace TalvaNor.UI.ChannelsForGame
{
    public partial class ChannelsForGameView : Microsoft.Xbox.Samples.Video.UI.CoreView
    {
        public ChannelsForGameView()
        {
            this.InitializeComponent();
            
            this.DelayFocusOnContinuousList(this.continuousList);
            this.Loaded += this.OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            MixpanelEventFactory.SendDiscovery(DiscoveryLocations.Directory);
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Only back navigation resets the index; other navigation modes leave it unchanged.
            if (e.NavigationMode == NavigationMode.Back)
            {
                PageExtensions.ResetContinuousListFocusIndex(this.continuousList);
            }

            base.OnNavigatingFrom(e);
        }        
    }
}
