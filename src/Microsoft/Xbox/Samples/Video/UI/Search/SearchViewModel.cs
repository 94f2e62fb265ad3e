using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Models;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Services.ParentalControl;
using GalaSoft.MvvmLight.Command;
using TalvaNor.UI;
using TalvaNor.UI.SharedItemViews.Search;

namespace Microsoft.Xbox.Samples.Video.UI.Search
{
    /// <summary>
    /// The view model for the Search Page.
    /// </summary>
    public class SearchViewModel : CoreViewModel
    {
        public const string ItemsAvailableStateName = "ItemsAvailableState";
        public const string MissingItemsStateName = "MissingItemsState";
        public const string SearchInProgressStateName = "SearchInProgressState";

        /// <summary>
        /// Kept non-null by the setter, so Length and IsNullOrEmpty checks never throw.
        /// </summary>
        string searchQuery = String.Empty;
        /// <summary>
        /// A single reused timer serves as the debounce; each keystroke restarts it with a new
        /// interval.
        /// </summary>
        readonly DispatcherTimer timer;
        bool throttleActive;

        string title = String.Empty;
        string subTitle = String.Empty;
        IEnumerable<CoreViewModel> searchItems;

        /// <summary>
        /// Constructor
        /// </summary>
        public SearchViewModel()
        {
            timer = new DispatcherTimer();
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Gets or sets a value that determines whether the delay timer for search is active or not.
        /// </summary>
        [TestShouldIgnorePropertyChanged]
        public bool IsThrottleActive
        {
            get
            {
                return throttleActive;
            }

            set
            {
                throttleActive = value;

                if (throttleActive)
                {
                    timer.Start();
                }
                else
                {
                    timer.Stop();
                }
            }
        }

        /// <summary>
        /// Gets the search interval depending on how many characters have been typed.
        /// </summary>
        TimeSpan TimerInterval
        {
            get
            {
                // Shorter queries wait longer before searching: 1 character waits 2 s, 2
                // characters wait 1 s, and 3 or more wait 0.3 s. An empty query never reaches
                // here.
                if (SearchQuery.Length == 1)
                {
                    return TimeSpan.FromSeconds(2);
                }
                else if (SearchQuery.Length == 2)
                {
                    return TimeSpan.FromSeconds(1);
                }
                else
                {
                    return TimeSpan.FromSeconds(0.3);
                }
            }
        }

        /// <summary>
        /// Gets or sets the data loading service.
        /// </summary>
        [Inject]
        public ISearchHistoryDataRepository SearchHistoryDataRepository { get; set; }

        /// <summary>
        /// Gets or sets the search results data provider.
        /// </summary>
        [Inject]
        public ISearchDataProvider SearchProvider { get; set; }

        /// <summary>
        /// Gets or sets the parental control service.
        /// </summary>
        [Inject]
        public IParentalControlService ParentalControlService { get; set; }

        /// <summary>
        /// Gets and sets the string to be searched
        /// </summary>
        public string SearchQuery
        {
            get
            {
                return this.searchQuery;
            }

            set
            {
                // Null becomes empty. TrimStart with an empty array strips leading white space
                // only, so "  cat" is stored as "cat" and trailing spaces stay.
                this.searchQuery = (value ?? string.Empty).TrimStart(new char[0]);

                this.RaisePropertyChanged("SearchQuery");

                // Every change, including one from OnDataSet, restarts the throttle.
                this.StartSearchResult();
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title
        {
            get
            {
                return this.title;
            }

            set
            {
                this.title = value;
                this.RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Gets and sets the subtitle
        /// </summary>
        public string Subtitle
        {
            get
            {
                return this.subTitle;
            }

            set
            {
                this.subTitle = value;
                this.RaisePropertyChanged("Subtitle");
            }
        }

        /// <summary>
        /// Gets or sets the search results
        /// </summary>
        public IEnumerable<CoreViewModel> SearchItems
        {
            get
            {
                return this.searchItems;
            }

            set
            {
                this.searchItems = value;
                this.RaisePropertyChanged("SearchItems");

                // Recomputed on every set, including to null, so the title and subtitle always
                // match the current results.
                this.UpdateSearchTitle();
            }
        }

        /// <summary>
        /// Override to determine what happens when the data is set
        /// </summary>
        public override void OnDataSet()
        {
            base.OnDataSet();

            // ensure we have data to present
            if (string.IsNullOrEmpty(this.SearchQuery))
            {
                SearchQuery = Data as string;
                // Cancels the throttle the setter just started and searches immediately, so a
                // query passed in from another page shows results without the delay.
                this.IsThrottleActive = false;
                this.UpdateSearchResult();
            }
            else if (this.CurrentVisualStateName == SearchInProgressStateName)
            {
                // A search that failed (its error page shown instead) runs again on return.
                this.UpdateSearchResult();
            }

            // Unregistering first keeps OnDataSet, which runs on each Data set, from adding a
            // second registration.
            this.MessengerInstance.Unregister<NavigatingMessage>(this, this.OnNavigating);
            this.MessengerInstance.Register<NavigatingMessage>(this, true, this.OnNavigating);
        }

        /// <summary>
        /// Handle the navigating event
        /// </summary>
        /// <param name="message">Navigating Message</param>
        void OnNavigating(NavigatingMessage message)
        {
            // Unregisters before saving, so the query is added to history once per navigation
            // away; OnDataSet registers again when data is next set.
            this.MessengerInstance.Unregister<NavigatingMessage>(this, this.OnNavigating);

            // An empty query is passed to the repository as well.
            this.SearchHistoryDataRepository.AddSearchHistory(this.SearchQuery);
        }

        /// <summary>
        /// Start searching for data
        /// </summary>
        void StartSearchResult()
        {
            // Stops any pending search first, so only the latest keystroke can start one.
            this.IsThrottleActive = false;

            if (string.IsNullOrEmpty(this.SearchQuery))
            {
                this.SearchItems = null;
            }
            else
            {
                // Set before enabling, because the interval depends on the query length at this
                // keystroke.
                this.timer.Interval = this.TimerInterval;
                this.IsThrottleActive = true;
            }
        }

        /// <summary>
        /// Update the results for the search query
        /// </summary>
        void UpdateSearchResult()
        {
            if (string.IsNullOrEmpty(this.SearchQuery))
            {
                this.SearchItems = null;
            }
            else
            {
                this.CurrentVisualStateName = SearchInProgressStateName;
                // The callback can arrive on another thread; on the UI thread its results are
                // shown only while their query is still the current one, so a slower earlier
                // request cannot replace newer results or the cleared state.
                var query = this.SearchQuery;
                this.SearchProvider.GetSearchResult(query, result => BeginInvoke(() =>
                {
                    if (query == this.SearchQuery)
                    {
                        this.OnGetSearchResultCompleted(result);
                    }
                }));
            }
        }

        /// <summary>
        /// Event handler for data aquire 
        /// </summary>
        /// <param name="result">Data aquired</param>
        public void OnGetSearchResultCompleted(List<CoreModel> result)
        {
            // UpdateSearchResult passes on only the results of the current query.
            BeginInvoke(() =>
            {
                // Only Stream results are shown; other model types are dropped and do not count
                // toward the results or the empty state.
                var searchItems = result.OfType<TalvaNor.Services.Stream>().Select(item =>
                    {
                        CoreViewModel vm = new SearchStreamItemViewModel(item);
                        return vm;
                    })
                    .ToList();

                // Set before SearchItems, so the visual state is queued first; an empty list shows
                // the missing-items state.
                CurrentVisualStateName = searchItems.Any() ? ItemsAvailableStateName : MissingItemsStateName;
                SearchItems = searchItems;
            }
            );
        }

        /// <summary>
        /// Update the search title
        /// </summary>
        void UpdateSearchTitle()
        {
            if (this.SearchItems == null || this.SearchItems.Count() == 0)
            {
                this.Title = string.Empty;
                this.Subtitle = string.Empty;                
            }
            else
            {
                // the local string extension doesn't support multiple parameters at the time
                this.Title = Localization.Format("SearchTitleFormat", new object[] { this.SearchQuery });
                // Counts the enumerable again; this is cheap only because
                // OnGetSearchResultCompleted supplies a List.
                this.Subtitle = CountHelper.ToFormattedItemString(this.SearchItems.Count());
            }
        }

        /// <summary>
        /// Event handler function when timer is running out
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event argument</param>
        void Timer_Tick(object sender, EventArgs e)
        {
            // Stops the timer so each debounce fires exactly one search.
            this.IsThrottleActive = false;
            this.UpdateSearchResult();
        }

        /// <summary>
        /// Override function to set the legend type for search page
        /// </summary>
        public override NavigationItemType LegendType
        {
            get
            {
                return NavigationItemType.Search;
            }
        }

        /// <summary>
        /// Function to tell what to do when navigate back is called
        /// </summary>
        public ICommand GoBackCommand
        {
            get
            {
                // A new command instance is returned on every get.
                return new RelayCommand(() =>
                {
                    this.MessengerInstance.Send(new NavigateBackMessage());
                });
            }
        }

        /// <summary>
        /// Function to tell what to do when click the home button
        /// </summary>
        public ICommand GoHomeCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    this.MessengerInstance.Send(new NavigateToMessage(Pages.LandingPage));
                });
            }
        }
    }
}
