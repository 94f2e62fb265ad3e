/*
 * Checks that each view builds from its XAML and that its view model, supplied through the
 * locator, has the expected type. It also checks that a page without a view model can be navigated
 * to and away from, and that a list template selector picks its template from the item's type
 * name. Each test starts with UiSetup.Reset, so the Locator resource, the console, the dispatcher
 * and the IoC registrations are fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Services.Legend;
using Microsoft.Xbox.Samples.Video.UI;
using Microsoft.Xbox.Samples.Video.UI.SharedItemViews;
using TalvaNor.Services;
using TalvaNor.UI.SharedItemViews.Game;
using Xunit;
using MS = Microsoft.Xbox.Samples.Video.UI;
using TN = TalvaNor.UI;
using XboxApplication.Tests.Controls;

namespace XboxApplication.Tests.UI
{
    public class ViewTests
    {
        /// <summary>
        /// Each row pairs a view type with the view model type it should get, or null where no view
        /// model is expected.
        /// </summary>
        public static IEnumerable<object[]> Views()
        {
            yield return new object[] { typeof(TN.AllChannels.AllChannelsView), typeof(TN.AllChannels.AllChannelsViewModel) };
            yield return new object[] { typeof(TN.AllGames.AllGamesView), typeof(TN.AllGames.AllGamesViewModel) };
            yield return new object[] { typeof(TN.ChannelsForGame.ChannelsForGameView), typeof(TN.ChannelsForGame.ChannelsForGameViewModel) };
            yield return new object[] { typeof(TN.HelpAndTerms.HelpAndTermsView), typeof(TN.HelpAndTerms.HelpAndTermsViewModel) };
            yield return new object[] { typeof(TN.LandingPage.LandingPageView), typeof(TN.LandingPage.LandingPageViewModel) };
            yield return new object[] { typeof(TN.Pivots.Channels.ChannelsPivotView), typeof(TN.Pivots.Channels.ChannelsPivotViewModel) };
            yield return new object[] { typeof(TN.Pivots.Featured.FeaturedPivotView), typeof(TN.Pivots.Featured.FeaturedPivotViewModel) };
            yield return new object[] { typeof(TN.Pivots.Games.GamesPivotView), typeof(TN.Pivots.Games.GamesPivotViewModel) };
            yield return new object[] { typeof(TN.Pivots.Search.SearchPivotView), typeof(TN.Pivots.Search.SearchPivotViewModel) };
            yield return new object[] { typeof(TN.Pivots.Settings.SettingsPivotView), typeof(TN.Pivots.Settings.SettingsPivotViewModel) };
            yield return new object[] { typeof(MS.AdvertisementPlayer.AdvertisementPlayerView), typeof(MS.AdvertisementPlayer.AdvertisementPlayerViewModel) };
            yield return new object[] { typeof(MS.Authentication.AuthenticationView), typeof(MS.Authentication.AuthenticationViewModel) };
            yield return new object[] { typeof(MS.ChannelTuner.ChannelTunerView), typeof(MS.ChannelTuner.ChannelTunerViewModel) };
            yield return new object[] { typeof(MS.ErrorPrompt.ErrorPromptView), typeof(MS.ErrorPrompt.ErrorPromptViewModel) };
            yield return new object[] { typeof(MS.FamilySettings.ContentControlSettingsView), typeof(MS.FamilySettings.ContentControlSettingsViewModel) };
            yield return new object[] { typeof(MS.FamilySettings.FamilySettingsView), typeof(MS.FamilySettings.FamilySettingsViewModel) };
            yield return new object[] { typeof(MS.MoreOverflow.MoreOverflowView), typeof(MS.MoreOverflow.MoreOverflowViewModel) };
            yield return new object[] { typeof(MS.OptionSelector.OptionSelectorView), typeof(MS.OptionSelector.OptionSelectorViewModel) };
            yield return new object[] { typeof(MS.PlaybackSettings.PlaybackSettingsView), typeof(MS.PlaybackSettings.PlaybackSettingsViewModel) };
            yield return new object[] { typeof(MS.Player.PlayerView), typeof(MS.Player.PlayerViewModel) };
            yield return new object[] { typeof(MS.Search.SearchView), typeof(MS.Search.SearchViewModel) };
            yield return new object[] { typeof(MS.SignIn.SignInView), typeof(MS.SignIn.SignInViewModel) };
            yield return new object[] { typeof(MS.SignInAssociate.AssociateSucceededView), typeof(MS.SignInAssociate.AssociateSucceededViewModel) };
            yield return new object[] { typeof(MS.SignInAssociate.AssociateUserView), typeof(MS.SignInAssociate.AssociateUserViewModel) };
            yield return new object[] { typeof(MS.UsageSetting.UsageSettingView), typeof(MS.UsageSetting.UsageSettingViewModel) };

            // Item views show the item they are given; the curtain shows no data.
            yield return new object[] { typeof(MS.SharedItemViews.Advertisement.AdvertisementGridLayoutItemView), null };
            // A null expected type passes when the view is not a CoreView or when its view model
            // is null.
            yield return new object[] { typeof(MS.SharedItemViews.Advertisement.AdvertisementListLayoutItemView), null };
            yield return new object[] { typeof(MS.UserControls.CurtainControl), null };
        }

        [Theory]
        [MemberData(nameof(Views))]
        public void ViewIsBuiltFromItsXamlWithTheLocatorsViewModel(Type viewType, Type viewModelType)
        {
            // Each theory row resets the UI first, so one view's registrations and messages do not
            // leak into the next.
            UiSetup.Reset();

            // The view is created through its parameterless constructor, which loads its XAML.
            var view = (UserControl)Activator.CreateInstance(viewType);

            // A non-null Content shows that the XAML loaded and filled the control.
            Assert.NotNull(view.Content);
            var coreView = view as CoreView;
            // A view that is not a CoreView, or one with no view model, maps to null, which makes
            // the comparison uniform for every row.
            Assert.Equal(viewModelType, coreView == null || coreView.ViewModel == null ? null : coreView.ViewModel.GetType());
        }

        [Fact]
        public void PageWithoutViewModelIsNavigatedToAndFrom()
        {
            UiSetup.Reset();
            // The started legend service replaces the registration UiSetup made; it is
            // unregistered first, then registered again as this instance.
            var legend = new LegendService();
            legend.StartService();
            IoC.Unregister(typeof(ILegendService));
            IoC.Register<ILegendService>(legend);
            var frame = Ui.Show(new Frame());
            // The page is an item view, which has no view model of its own.
            var page = new Uri("/Microsoft/Xbox/Samples/Video/UI/SharedItemViews/Advertisement/AdvertisementGridLayoutItemView.xaml", UriKind.Relative);

            frame.Navigate(page);
            Ui.Pump();
            // A second navigation to the same page with a query string adds a back entry, which
            // makes CanGoBack true.
            frame.Navigate(new Uri(page.OriginalString + "?next=1", UriKind.Relative));
            Ui.Pump();

            // The frame's content is a CoreView whose view model stays null across both
            // navigations.
            Assert.Null(((CoreView)frame.Content).ViewModel);
            Assert.True(frame.CanGoBack);
        }

        [Fact]
        public void ListItemTemplateIsPickedByTheItemsTypeName()
        {
            UiSetup.Reset();
            var selector = new VideoListLayoutDataTemplateSelector();
            // The game item wraps a TopGame named "Chess" with 12 viewers.
            var game = new GameItemViewModel(new TopGame { Game = new Game { Name = "Chess" }, Viewers = 12 });

            selector.Content = game;
            // Setting the selector as the root visual lets the template apply during Pump.
            Application.Current.RootVisual = selector;
            Ui.Pump();

            Assert.True(selector.IsEnabled);
            // The first TextBlock of the chosen template shows the game's name.
            Assert.Equal("Chess", selector.FindChildrenOfType<TextBlock>().First().Text);
            // Content of a type the selector has no template for throws an Exception.
            Assert.Throws<Exception>(() => selector.Content = new object());
        }
    }
}
