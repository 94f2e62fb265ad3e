/*
 * Code-behind for the all-games page. It schedules gamepad focus on the continuous list, sends a
 * discovery analytics event once loaded, and resets list focus on back navigation.
 */
using System.Windows;
using System.Windows.Navigation;

namespace TalvaNor.UI.AllGames
{
    public partial class AllGamesView
    {
        public AllGamesView()
        {
            this.InitializeComponent();
            this.DelayFocusOnContinuousList(this.continuousList);
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            MixpanelEventFactory.SendDiscovery(Services.Logging.DiscoveryLocations.Directory);
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Only back navigation away from this page resets the list's focus index to -1; other
            // navigation modes leave it untouched.
            if (e.NavigationMode == NavigationMode.Back)
            {
                this.continuousList.ResetContinuousListFocusIndex();
            }

            base.OnNavigatingFrom(e);
        }
    }
}
