using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Xbox.Samples.Video.UI.Search
{
    using Microsoft.Xbox.Samples.Video.Common.Helpers;

    public partial class SearchView : CoreView
    {
        
        public SearchView()
        {
            this.InitializeComponent();

            // Register to events.
            this.GamePadButtonDown += OnGamePadButtonDown;
            this.TopBar.SearchButtonClick += OnSearchButtonClick;
            this.RuneControl.Closed += this.OnRuneControlClosed;
            this.Loaded += OnSearchViewLoaded;
            // Any view-model property change refreshes the visual states, so the rune's
            // closeability and the list's visibility follow the search results.
            this.ViewModel.PropertyChanged += (sender, e) =>
            {
                this.UpdateVisualStates();
            };
        }

        private void OnSearchViewLoaded(object sender, RoutedEventArgs e)
        {
            this.UpdateVisualStates();
            MixpanelEventFactory.SendDiscovery(TalvaNor.Services.Logging.DiscoveryLocations.Search);
            // Focus moves to the results only when there are some, because focusing an empty list
            // would leave no usable element selected.
            if (this.SearchList.Items.Count > 0)
            {
                Microsoft.Xbox.Samples.Video.Controls.GamePad.GamePadFocusManager.FocusOn(this.SearchList);
            }
        }

        /// <summary>
        /// Handles the GamePadButtonDown event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnGamePadButtonDown(object sender, GamePadButtonEventArgs e)
        {
            if (e.Button != GamePadButton.Y)
            {
                return;
            }

            // The Y press is marked handled even when the rune cannot close, so no other handler
            // reacts to it.
            e.Handled = true;

            // While there are no results the rune stays open, because closing it would leave
            // nothing on screen to navigate.
            if (!this.RuneControl.IsCloseable)
            {
                return;
            }
            
            // Y toggles the rune; focus then goes to the results if the rune closed and any exist,
            // otherwise to the rune.
            this.RuneControl.IsOpen = !this.RuneControl.IsOpen;

            // We toggle the open state, so we re-focus the search results if the rune control is closed.
            if (!this.RuneControl.IsOpen && this.SearchList.Items.Any())
            {
                this.SearchList.Focus();
            }
            else
            {
                this.RuneControl.Focus();
            }
        }

        /// <summary>
        /// Handles the SearchButtonClick event when the control is clicked within the top bar.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnSearchButtonClick(object sender, RoutedEventArgs e)
        {
            this.RuneControl.IsOpen = true;
        }

        /// <summary>
        /// Handles the Closed event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnRuneControlClosed(object sender, EventArgs e)
        {
            // If focus still lies within the closed rune control, move it to the search results.
            var focusedElement = FocusManager.GetFocusedElement() as DependencyObject;
            if (focusedElement != null)
            {
                // Focus is moved only when the focused element sits inside a rune, so focus placed
                // elsewhere by the user is left alone.
                var parentRune = focusedElement.FindParentOfType<Microsoft.Xbox.Controls.Rune>();
                if (parentRune != null)
                {
                    this.SearchList.Focus();
                }
            }
        }

        /// <summary>
        /// Handles the GotFocus event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            // The legend is refreshed on every focus change because its Y label depends on whether
            // the rune is open.
            this.UpdateLegendText();
        }

        /// <summary>
        /// Updates the legend text.
        /// </summary>
        private void UpdateLegendText()
        {
            // Display the appropriate message for the actions that can be done.
            var yButtonText = this.RuneControl.IsOpen ? "LegendClose" : "LegendSearch";

            Microsoft.Xbox.Controls.Legend.SetYButtonText(Application.Current.RootVisual, Microsoft.Xbox.Samples.Video.Common.Resources.Localization.GetByLocalizationKey(yButtonText));
        }

        /// <summary>
        /// Convinience Vm
        /// </summary>
        private SearchViewModel SearchViewModel
        {
            get { return (SearchViewModel)this.ViewModel; }
        }

        /// <summary>
        /// Updates the visual states.
        /// </summary>
        private void UpdateVisualStates()
        {
            // A null result collection counts the same as an empty one.
            bool isItemsAvailable = this.SearchViewModel.SearchItems != null && this.SearchViewModel.SearchItems.Any();

            // With no results the rune cannot be closed and the list is collapsed.
            this.RuneControl.IsCloseable = isItemsAvailable;
            this.SearchList.Visibility = isItemsAvailable ? Visibility.Visible : Visibility.Collapsed;
            this.UpdateLegendText();        
        } 
    }
}
