/*
 * Landing page code-behind that sends a front-page discovery event on each Loaded. For initial
 * focus, it watches and focuses the currently selected pivot item.
 */
using System.Windows;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.UI;
using TalvaNor.Services.Logging;

namespace TalvaNor.UI.LandingPage
{
    public partial class LandingPageView
    {
        public LandingPageView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            MixpanelEventFactory.SendDiscovery(DiscoveryLocations.FrontPage);
        }

        /// <summary>
        /// Focus waits on the view model of the view inside the selected pivot item. The casts
        /// require the selected item to be a PivotItem whose content is a CoreView.
        /// </summary>
        protected override CoreViewModel ViewModelToMonitor
        {
            get
            {
                var item = (Microsoft.Xbox.Controls.PivotItem)pivot.Items[pivot.SelectedIndex];
                var view = (CoreView)(item.Content);
                return view.ViewModel;
            }
        }

        protected override void FocusInitialElement()
        {
            // Queued on the dispatcher so focus is set after the current UI work completes.
            DispatcherHelper.BeginInvoke(() =>
            {
                var item = (Microsoft.Xbox.Controls.PivotItem)pivot.Items[pivot.SelectedIndex];
                item.Focus();
            });
        }
    }
}
