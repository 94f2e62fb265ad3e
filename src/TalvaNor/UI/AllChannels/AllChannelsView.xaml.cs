using Microsoft.Xbox.Samples.Video.UI;
using System.Windows;
using System.Windows.Navigation;
using TalvaNor.Services.Logging;

namespace TalvaNor.UI.AllChannels
{
    public partial class AllChannelsView : CoreView
    {
        public AllChannelsView()
        {
            InitializeComponent();
            // Focus is queued before the page is loaded so it lands on the list once it exists.
            this.DelayFocusOnContinuousList(this.continuousList);
            Loaded += OnLoaded;
        }

        void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Loaded can fire more than once, for example when a cached page is shown again, so
            // this can send one discovery event per showing rather than per creation.
            MixpanelEventFactory.SendDiscovery(DiscoveryLocations.Directory);
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            //Only if the user backs out of the page to the previous page do we want to reset the scroll index of the focused item.
            if (e.NavigationMode == NavigationMode.Back)
            {
                // Forward navigation keeps the focus index, so returning to this page puts focus
                // back on the same item.
                PageExtensions.ResetContinuousListFocusIndex(this.continuousList);
            }
            
            base.OnNavigatingFrom(e);
        }
    }
}
