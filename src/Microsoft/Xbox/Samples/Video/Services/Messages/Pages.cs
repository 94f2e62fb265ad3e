/*
 * Holds the navigation target of every page as a static read-only relative URI to its XAML view,
 * so code names a page by field instead of repeating a path. The paths fall in two trees: views
 * under /TalvaNor/UI and views under /Microsoft/Xbox/Samples/Video/UI. Each string has to match
 * where its view sits in the project.
 */
namespace Microsoft.Xbox.Samples.Video.Services.Messages
{
    using System;

    /// <summary>
    /// The page URIs, each pointing at its view's XAML.
    /// </summary>
    public static class Pages
    {
        /// <summary>
        /// The fields are built once, when the class is first used. UriKind.Relative makes the Uri
        /// constructor throw for a string that parses as absolute, and such a throw here would
        /// surface as a TypeInitializationException on first access to any field.
        /// </summary>
        public static readonly Uri LandingPage = new Uri("/TalvaNor/UI/LandingPage/LandingPageView.xaml", UriKind.Relative);
        public static readonly Uri PlayerPage = new Uri("/Microsoft/Xbox/Samples/Video/UI/Player/PlayerView.xaml", UriKind.Relative);
        public static readonly Uri ChannelsForGamePage = new Uri("/TalvaNor/UI/ChannelsForGame/ChannelsForGameView.xaml", UriKind.Relative);
        public static readonly Uri AllGamesPage = new Uri("/TalvaNor/UI/AllGames/AllGamesView.xaml", UriKind.Relative);
        public static readonly Uri AllChannelsPage = new Uri("/TalvaNor/UI/AllChannels/AllChannelsView.xaml", UriKind.Relative);
        public static readonly Uri HelpAndTermsPage = new Uri("/TalvaNor/UI/HelpAndTerms/HelpAndTermsView.xaml", UriKind.Relative);
        public static readonly Uri ErrorPromptPage = new Uri("/Microsoft/Xbox/Samples/Video/UI/ErrorPrompt/ErrorPromptView.xaml", UriKind.Relative);
        public static readonly Uri SignInPage = new Uri("/Microsoft/Xbox/Samples/Video/UI/SignIn/SignInView.xaml", UriKind.Relative);
        public static readonly Uri UsageSettingPage = new Uri("/Microsoft/Xbox/Samples/Video/UI/UsageSetting/UsageSettingView.xaml", UriKind.Relative);
        /// <summary>
        /// Both account-association views share the SignInAssociate folder, while every other page
        /// has its own folder named after its view.
        /// </summary>
        public static readonly Uri AssociateUserPage = new Uri("/Microsoft/Xbox/Samples/Video/UI/SignInAssociate/AssociateUserView.xaml", UriKind.Relative);
        public static readonly Uri AssociateSucceededPage = new Uri("/Microsoft/Xbox/Samples/Video/UI/SignInAssociate/AssociateSucceededView.xaml", UriKind.Relative);
        public static readonly Uri FamilySettingsPage = new Uri("/Microsoft/Xbox/Samples/Video/UI/FamilySettings/FamilySettingsView.xaml", UriKind.Relative);
        public static readonly Uri OptionSelectorPage = new Uri("/Microsoft/Xbox/Samples/Video/UI/OptionSelector/OptionSelectorView.xaml", UriKind.Relative);
        public static readonly Uri MoreOverflowPage = new Uri("/Microsoft/Xbox/Samples/Video/UI/MoreOverflow/MoreOverflowView.xaml", UriKind.Relative);
        public static readonly Uri SearchPage = new Uri("/Microsoft/Xbox/Samples/Video/UI/Search/SearchView.xaml", UriKind.Relative);
        public static readonly Uri AdvertisementPlayerPage = new Uri("/Microsoft/Xbox/Samples/Video/UI/AdvertisementPlayer/AdvertisementPlayerView.xaml", UriKind.Relative);
    }
}
