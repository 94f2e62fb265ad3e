/*
 * Checks rules in single view models and helpers outside the running app. It covers error prompt
 * buttons for each option, names for streaming qualities, overflow list states, the filter and
 * sort fallback, search results that drop stale answers and non-stream items, and the nine-option
 * cap of the option selector. The constructor resets the UI setup, so IoC hands out fresh view
 * models for each test, and Ui.Pump runs queued dispatcher work before anything is asserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.SilverlightMediaFramework.Plugins.HLS;
using Microsoft.Xbox.Samples.Video.Common.Exceptions;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Models;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.UI;
using Microsoft.Xbox.Samples.Video.UI.ErrorPrompt;
using Microsoft.Xbox.Samples.Video.UI.MoreOverflow;
using Microsoft.Xbox.Samples.Video.UI.OptionSelector;
using Microsoft.Xbox.Samples.Video.UI.Search;
using TalvaNor.Services;
using TalvaNor.Services.Models.Primitives;
using TalvaNor.UI.HelpAndTerms;
using TalvaNor.UI.Player;
using Xunit;
using XboxApplication.Tests.Controls;

namespace XboxApplication.Tests.UI
{
    public class ViewModelRuleTests
    {
        public ViewModelRuleTests()
        {
            UiSetup.Reset();
        }

        /// <summary>
        /// Each row gives the options, the button with default focus, whether retry and home can
        /// execute, and the expected back action.
        /// </summary>
        [Theory]
        [InlineData(ErrorOptions.ExitButton, "ExitButton", false, false, BackAction.ExitApp)]
        [InlineData(ErrorOptions.HomeOrExitButton, "HomeButton", false, true, BackAction.NavigateBack)]
        [InlineData(ErrorOptions.RetryHomeOrExitButton, "HomeButton", true, true, BackAction.NavigateBack)]
        public void ErrorPromptOffersTheButtonsOfItsOptions(ErrorOptions options, string focus, bool retry, bool home, BackAction back)
        {
            var prompt = IoC.Get<ErrorPromptViewModel>();

            prompt.Data = new ErrorData { Title = "Server error", Message = "Try again later.", ErrorOptionsProvided = options };
            Ui.Pump();

            // The state name is the option name with "State" appended; for example, ExitButton
            // gives "ExitButtonState".
            Assert.Equal(options + "State", prompt.CurrentVisualStateName);
            Assert.Equal(focus, prompt.DefaultFocusButton);
            Assert.Equal(retry, prompt.RetryCommand.CanExecute(null));
            Assert.Equal(home, prompt.GoHomeCommand.CanExecute(null));
            Assert.Equal(back, prompt.BackActionValue);
        }

        [Fact]
        public void QualityNamesComeFromTheBitrate()
        {
            // The master address is only needed to build the bitrates below.
            var master = new Uri("http://127.0.0.1/master.m3u8");

            // A null bitrate gives "Unknown", bitrate 0 gives "Auto" through Name, 106000 gives
            // "Mobile", and 2000000 keeps its own label "2000 kbps".
            Assert.Equal("Unknown", StreamingQualityItemModel.UserFriendlyName(null));
            Assert.Equal("Auto", new StreamingQualityItemModel(new HLSBitrate(0, "auto", master)).Name);
            Assert.Equal("Mobile", StreamingQualityItemModel.UserFriendlyName(new HLSBitrate(106000, "106 kbps", master)));
            Assert.Equal("2000 kbps", StreamingQualityItemModel.UserFriendlyName(new HLSBitrate(2000000, "2000 kbps", master)));
        }

        [Fact]
        public void OverflowShowsAPlainListAsGivenAndAnEmptyOneAsMissing()
        {
            var overflow = IoC.Get<MoreOverflowViewModel>();
            var items = new List<CoreViewModel> { new HelpAndTermsViewModel(), new HelpAndTermsViewModel() };

            // A plain list of two items is shown as given, with the subtitle "2 items" and with
            // filter and sort hidden.
            overflow.Data = new MorePageData { MoreOverflowTitle = "Games", List = items };
            Ui.Pump();

            Assert.Equal(items, overflow.ListData);
            Assert.Equal("2 items", overflow.PageSubtitle);
            Assert.Equal("FilterAndSortNotVisible", overflow.CurrentVisualStateName);

            // An empty list switches to the missing-items state.
            overflow.Data = new MorePageData { MoreOverflowTitle = "Games", List = new List<CoreViewModel>() };
            Ui.Pump();

            Assert.Equal("MissingItemsState", overflow.CurrentVisualStateName);
        }

        [Fact]
        public void FilterAndSortHandsBackAListItCannotSort()
        {
            var items = new List<CoreViewModel> { new HelpAndTermsViewModel() };
            List<CoreViewModel> handedBack = null;

            // The helper cannot sort these items by "Name", so its callback receives the same list
            // unchanged.
            ViewModelListFilterAndSortHelper.FilterAndSortContent("All", "Name", items, result => handedBack = result);

            Assert.Equal(items, handedBack);
        }

        [Fact]
        public void SearchDropsTheAnswerToAnEarlierQuery()
        {
            var search = IoC.Get<SearchViewModel>();
            // The provider answers nothing by itself; the test decides which stored callback to
            // invoke and when.
            var provider = new PendingSearches();
            search.SearchProvider = provider;

            // Setting Data to "dragon" starts the first request, then the query changes to "drag"
            // with the throttle off, and the answer to the first request arrives late.
            search.Data = "dragon";
            search.SearchQuery = "drag";
            search.IsThrottleActive = false;
            provider.Answers[0](new List<CoreModel> { Stream("Dragon Realms") });
            Ui.Pump();

            // The stale answer is ignored, so no items are shown and the title stays empty.
            Assert.Null(search.SearchItems);
            Assert.Equal(string.Empty, search.Title);
        }

        private sealed class PendingSearches : ISearchDataProvider
        {
            /// <summary>
            /// Callbacks are kept in request order, so index 0 belongs to the earliest query.
            /// </summary>
            public readonly List<Action<List<CoreModel>>> Answers = new List<Action<List<CoreModel>>>();

            public void GetSearchResult(string query, Action<List<CoreModel>> callback)
            {
                this.Answers.Add(callback);
            }
        }

        [Fact]
        public void SearchShowsOnlyStreamsAndTitlesTheQuery()
        {
            var search = IoC.Get<SearchViewModel>();
            // The leading spaces are trimmed, which the later check for "chess" confirms.
            search.SearchQuery = "  chess";
            search.IsThrottleActive = false;

            // The TopGame result is filtered out, and only the stream remains as one item titled
            // with its channel status.
            search.OnGetSearchResultCompleted(new List<CoreModel> { Stream("Chess at noon"), new TopGame() });
            Ui.Pump();

            Assert.Equal("chess", search.SearchQuery);
            Assert.Equal("Chess at noon", Assert.IsAssignableFrom<TalvaNor.UI.SharedItemViews.StreamItemViewModelBase>(search.SearchItems.Single()).Title);
            Assert.Equal(SearchViewModel.ItemsAvailableStateName, search.CurrentVisualStateName);
            Assert.Equal("Results for \"chess\"", search.Title);
            // A single result uses the singular "1 item".
            Assert.Equal("1 item", search.Subtitle);

            // Results with no stream switch to the missing-items state and clear the title.
            search.OnGetSearchResultCompleted(new List<CoreModel> { new TopGame() });
            Ui.Pump();

            Assert.Equal(SearchViewModel.MissingItemsStateName, search.CurrentVisualStateName);
            Assert.Equal(string.Empty, search.Title);
        }

        [Fact]
        public void OptionSelectorShowsUpToNineOptionsAndHandsBackTheChoice()
        {
            var selector = IoC.Get<OptionSelectorViewModel>();
            string chosen = null;
            var backs = 0;
            // Counts the back navigations that choosing an option triggers.
            Messenger.Default.Register<NavigateBackMessage>(this, m => backs++);

            // Twelve options are given, and the selector shows only nine, ending with "Option 9".
            selector.Data = new OptionSelectorData { Title = "Captions", Options = Enumerable.Range(1, 12).Select(i => "Option " + i).ToList(), NotificationCallback = o => chosen = o };
            Ui.Pump();
            // Executing the command for "Option 2" passes that string to the callback and sends
            // one back message.
            selector.OptionButtonClicked.Execute("Option 2");

            Assert.Equal("NineOptionsState", selector.CurrentVisualStateName);
            Assert.Equal("Option 9", selector.OptionNineItem);
            Assert.Equal("Option 2", chosen);
            Assert.Equal(1, backs);
        }

        /// <summary>
        /// The status becomes the item's title, and the preview address keeps its {width} and
        /// {height} placeholders.
        /// </summary>
        private static Stream Stream(string status)
        {
            return new Stream
            {
                Viewers = 5,
                Channel = new Channel { Name = "grandmaster", DisplayName = "Grandmaster", Status = status, LogoImage = new ChannelImageUri("http://127.0.0.1/logo.png") },
                Preview = new ChannelImageUri("http://127.0.0.1/preview-{width}x{height}.jpg")
            };
        }
    }
}
