/*
 * Builds one static readonly LocalizableString per display-text key, each made once from its key
 * string the first time any member of the class is touched, and callers read the field and turn it
 * into text, as ContentRatingHelper does with an explicit (string) cast on
 * FamilySettingsAllAllowed. Because readonly fixes only the reference, every caller shares the
 * same instance for a given key. No initializer reads another field, so declaration order has no
 * effect on the values. The fields are kept in case-insensitive alphabetical order of their keys,
 * which is why lower-case keys such as genres and playbackSettings sit among capitalised ones.
 */
namespace Microsoft.Xbox.Samples.Video.Common.Resources
{
    /// <summary>
    /// Holds one LocalizableString per resource key; each field name matches the key string passed
    /// to it, so renaming a field does not rename the key, and the key must exist in the resource
    /// file or lookup fails at use time.
    /// </summary>
    public class Localize
    {
        /// <summary>
        /// Keys are case-sensitive resource names, so lower-case keys such as accountSettings,
        /// genres and search must keep their exact casing to match the resource entries.
        /// </summary>
        public static readonly LocalizableString AccountNumberLabel = new LocalizableString("AccountNumberLabel");
        /// <summary>
        /// This key starts lower-case unlike most others; the field keeps the same casing as the
        /// resource key it names.
        /// </summary>
        public static readonly LocalizableString accountSettings = new LocalizableString("accountSettings");
        public static readonly LocalizableString AccountTypeLabel = new LocalizableString("AccountTypeLabel");
        public static readonly LocalizableString Advertisement = new LocalizableString("Advertisement");
        public static readonly LocalizableString AllowUsageData = new LocalizableString("AllowUsageData");
        public static readonly LocalizableString AllowUsageDataNo = new LocalizableString("AllowUsageDataNo");
        public static readonly LocalizableString AllowUsageDataTitle = new LocalizableString("AllowUsageDataTitle");
        public static readonly LocalizableString AllowUsageDataYes = new LocalizableString("AllowUsageDataYes");
        public static readonly LocalizableString AreYouSureYouWantToExitTwitchText = new LocalizableString("AreYouSureYouWantToExitTwitchText");
        public static readonly LocalizableString AreYouSureYouWantToExitTwitchTitle = new LocalizableString("AreYouSureYouWantToExitTwitchTitle");
        public static readonly LocalizableString AuthenticatingLabel = new LocalizableString("AuthenticatingLabel");
        /// <summary>
        /// The Bitrate keys carry the bitrate value in their names, so code that builds a key from
        /// a numeric bitrate only finds one of these six values or the zero entry; any other value
        /// needs BitrateUnknown.
        /// </summary>
        public static readonly LocalizableString Bitrate0 = new LocalizableString("Bitrate0");
        /// <summary>
        /// These keys sort as text rather than by value: Bitrate1035000 comes before Bitrate106000
        /// because the character 3 sorts before 6, so in numeric order the values run 0, 106000,
        /// 234000, 574000, 728000, 1035000, 1914000.
        /// </summary>
        public static readonly LocalizableString Bitrate1035000 = new LocalizableString("Bitrate1035000");
        public static readonly LocalizableString Bitrate106000 = new LocalizableString("Bitrate106000");
        public static readonly LocalizableString Bitrate1914000 = new LocalizableString("Bitrate1914000");
        public static readonly LocalizableString Bitrate234000 = new LocalizableString("Bitrate234000");
        public static readonly LocalizableString Bitrate574000 = new LocalizableString("Bitrate574000");
        public static readonly LocalizableString Bitrate728000 = new LocalizableString("Bitrate728000");
        /// <summary>
        /// Fallback label for a bitrate that has no key of its own among the Bitrate entries above.
        /// </summary>
        public static readonly LocalizableString BitrateUnknown = new LocalizableString("BitrateUnknown");
        public static readonly LocalizableString Cancel = new LocalizableString("Cancel");
        public static readonly LocalizableString ChannelItemDescriptionMessage = new LocalizableString("ChannelItemDescriptionMessage");
        public static readonly LocalizableString ChannelItemViewersMessage = new LocalizableString("ChannelItemViewersMessage");
        public static readonly LocalizableString ChannelsPageTitle = new LocalizableString("ChannelsPageTitle");
        public static readonly LocalizableString ChannelTuner = new LocalizableString("ChannelTuner");
        public static readonly LocalizableString ClosedCaptioning = new LocalizableString("ClosedCaptioning");
        public static readonly LocalizableString ClosedCaptioningTitle = new LocalizableString("ClosedCaptioningTitle");
        public static readonly LocalizableString ClosedCaptionOff = new LocalizableString("ClosedCaptionOff");
        public static readonly LocalizableString ContentControlSettingsButtonText = new LocalizableString("ContentControlSettingsButtonText");
        public static readonly LocalizableString ContentControlViewEnableButtonText = new LocalizableString("ContentControlViewEnableButtonText");
        public static readonly LocalizableString ContentControlViewEnableText = new LocalizableString("ContentControlViewEnableText");
        public static readonly LocalizableString ContentControlViewFamilyCenterBtnText = new LocalizableString("ContentControlViewFamilyCenterBtnText");
        public static readonly LocalizableString ContentControlViewFamilyCenterText = new LocalizableString("ContentControlViewFamilyCenterText");
        public static readonly LocalizableString ContentControlViewSuspendButtonText = new LocalizableString("ContentControlViewSuspendButtonText");
        public static readonly LocalizableString ContentControlViewSuspendText = new LocalizableString("ContentControlViewSuspendText");
        public static readonly LocalizableString ContentControlViewTitle = new LocalizableString("ContentControlViewTitle");
        public static readonly LocalizableString Ellipsis = new LocalizableString("Ellipsis");
        /// <summary>
        /// Format keys hold composite format patterns, so their resource text must keep the
        /// placeholders that callers fill in.
        /// </summary>
        public static readonly LocalizableString EllipsisFormat = new LocalizableString("EllipsisFormat");
        public static readonly LocalizableString EmailLabel = new LocalizableString("EmailLabel");
        public static readonly LocalizableString EmptyRotatorMessage = new LocalizableString("EmptyRotatorMessage");
        public static readonly LocalizableString ErrorDeepLinkedProgramNotFoundMessage = new LocalizableString("ErrorDeepLinkedProgramNotFoundMessage");
        public static readonly LocalizableString ErrorDeepLinkedProgramNotFoundTitle = new LocalizableString("ErrorDeepLinkedProgramNotFoundTitle");
        public static readonly LocalizableString ErrorPromptChannelUnavailableMessage = new LocalizableString("ErrorPromptChannelUnavailableMessage");
        public static readonly LocalizableString ErrorPromptExitButtonLabel = new LocalizableString("ErrorPromptExitButtonLabel"); 
        public static readonly LocalizableString ErrorPromptHeaderLabel = new LocalizableString("ErrorPromptHeaderLabel");
        public static readonly LocalizableString ErrorPromptHeaderLabelNonUsLocalMessage = new LocalizableString("ErrorPromptHeaderLabelNonUsLocalMessage");
        public static readonly LocalizableString ErrorPromptHeaderLabelNonUsLocalTitle = new LocalizableString("ErrorPromptHeaderLabelNonUsLocalTitle");
        public static readonly LocalizableString ErrorPromptRetryButtonLabel = new LocalizableString("ErrorPromptRetryButtonLabel");
        public static readonly LocalizableString ErrorPromptReturnToPreviousPageButtonLabel = new LocalizableString("ErrorPromptReturnToPreviousPageButtonLabel");
        public static readonly LocalizableString ErrorPromptServerErrorMessage = new LocalizableString("ErrorPromptServerErrorMessage");
        public static readonly LocalizableString ErrorPromptServerErrorTitle = new LocalizableString("ErrorPromptServerErrorTitle");
        public static readonly LocalizableString ErrorPromptUnableToRetrieveApplicationToken = new LocalizableString("ErrorPromptUnableToRetrieveApplicationToken");
        public static readonly LocalizableString ErrorPromptVideoErrorMessage = new LocalizableString("ErrorPromptVideoErrorMessage");
        public static readonly LocalizableString ErrorPromptVideoErrorMessageOMU = new LocalizableString("ErrorPromptVideoErrorMessageOMU");
        public static readonly LocalizableString ErrorPromptVideoErrorTitle = new LocalizableString("ErrorPromptVideoErrorTitle");
        /// <summary>
        /// ContentRatingHelper.GetSematicRatingValue returns this entry, cast to string, for rating
        /// level 255 before it looks at the rating system or type, so its text appears even for a
        /// rating system that has no other labels.
        /// </summary>
        public static readonly LocalizableString FamilySettingsAllAllowed = new LocalizableString("FamilySettingsAllAllowed");
        public static readonly LocalizableString FamilySettingsContentAllowed = new LocalizableString("FamilySettingsContentAllowed");
        public static readonly LocalizableString FamilySettingsContentBlocked = new LocalizableString("FamilySettingsContentBlocked");
        public static readonly LocalizableString FamilySettingsViewAllowButtonText = new LocalizableString("FamilySettingsViewAllowButtonText");
        public static readonly LocalizableString FamilySettingsViewAllowInstructions = new LocalizableString("FamilySettingsViewAllowInstructions");
        public static readonly LocalizableString FamilySettingsViewSubTitle = new LocalizableString("FamilySettingsViewSubTitle");
        public static readonly LocalizableString FamilySettingsViewSuspendButtonText = new LocalizableString("FamilySettingsViewSuspendButtonText");
        public static readonly LocalizableString FamilySettingsViewSuspendInstructions = new LocalizableString("FamilySettingsViewSuspendInstructions");
        public static readonly LocalizableString FamilySettingsViewTitle = new LocalizableString("FamilySettingsViewTitle");
        public static readonly LocalizableString FeaturedPivotChannelOnLabel = new LocalizableString("FeaturedPivotChannelOnLabel");
        public static readonly LocalizableString FilterButtonLabel = new LocalizableString("FilterButtonLabel");
        public static readonly LocalizableString FilterOptionAll = new LocalizableString("FilterOptionAll");
        public static readonly LocalizableString FilterOptionEpisodeOnly = new LocalizableString("FilterOptionEpisodeOnly");
        public static readonly LocalizableString FilterOptionMovieOnly = new LocalizableString("FilterOptionMovieOnly");
        public static readonly LocalizableString FilterOptionSeriesOnly = new LocalizableString("FilterOptionSeriesOnly");
        public static readonly LocalizableString FilterReturnsNoResultsLabel = new LocalizableString("FilterReturnsNoResultsLabel");
        /// <summary>
        /// These Format pattern keys supply culture-specific patterns; changing the placeholder
        /// layout in the resource text affects every caller formatting dates or numbers with them.
        /// </summary>
        public static readonly LocalizableString FormatDateTimePattern = new LocalizableString("FormatDateTimePattern");
        public static readonly LocalizableString FormatDecimalCurrencyPattern = new LocalizableString("FormatDecimalCurrencyPattern");
        public static readonly LocalizableString FormatDecimalPattern = new LocalizableString("FormatDecimalPattern");
        public static readonly LocalizableString FormatIntegerPattern = new LocalizableString("FormatIntegerPattern");
        public static readonly LocalizableString GameChannelsSubtitle = new LocalizableString("GameChannelsSubtitle");
        public static readonly LocalizableString GamesPageTitle = new LocalizableString("GamesPageTitle");
        public static readonly LocalizableString GamesPivotItemViewersCount = new LocalizableString("GamesPivotItemViewersCount");
        /// <summary>
        /// Lower-case key; the resource entry must use the same casing.
        /// </summary>
        public static readonly LocalizableString genres = new LocalizableString("genres");
        public static readonly LocalizableString GoToAppHomeLabel = new LocalizableString("GoToAppHomeLabel");
        public static readonly LocalizableString GoToHomeCommand = new LocalizableString("GoToHomeCommand");
        public static readonly LocalizableString GoToSearchCommand = new LocalizableString("GoToSearchCommand");
        /// <summary>
        /// This Guide field is a member of Localize and is separate from the Guide type whose
        /// IsVisible NuiGuideHelper.GuideIsVisible reads; that type comes from the XNA
        /// GamerServices namespace imported in NuiGuideHelper, which does not import this
        /// namespace.
        /// </summary>
        public static readonly LocalizableString Guide = new LocalizableString("Guide");
        public static readonly LocalizableString HD = new LocalizableString("HD");
        public static readonly LocalizableString HelpAndTermsMessage1 = new LocalizableString("HelpAndTermsMessage1");
        public static readonly LocalizableString HelpAndTermsMessage2 = new LocalizableString("HelpAndTermsMessage2");
        public static readonly LocalizableString Item = new LocalizableString("Item");
        public static readonly LocalizableString Items = new LocalizableString("Items");
        public static readonly LocalizableString ItemX = new LocalizableString("ItemX");
        /// <summary>
        /// Language keys follow a two-letter code suffix; adding a language needs both a field here
        /// and a matching resource entry.
        /// </summary>
        public static readonly LocalizableString LANGUAGE_DE = new LocalizableString("LANGUAGE_DE");
        public static readonly LocalizableString LANGUAGE_EN = new LocalizableString("LANGUAGE_EN");
        public static readonly LocalizableString LANGUAGE_ES = new LocalizableString("LANGUAGE_ES");
        public static readonly LocalizableString LANGUAGE_FR = new LocalizableString("LANGUAGE_FR");
        public static readonly LocalizableString LANGUAGE_IT = new LocalizableString("LANGUAGE_IT");
        public static readonly LocalizableString LANGUAGE_JA = new LocalizableString("LANGUAGE_JA");
        public static readonly LocalizableString LANGUAGE_PT = new LocalizableString("LANGUAGE_PT");
        public static readonly LocalizableString LegendAppHome = new LocalizableString("LegendAppHome");
        public static readonly LocalizableString LegendBack = new LocalizableString("LegendBack");
        public static readonly LocalizableString LegendClose = new LocalizableString("LegendClose");
        public static readonly LocalizableString LegendCloseSearch = new LocalizableString("LegendCloseSearch");
        public static readonly LocalizableString LegendDefaultA = new LocalizableString("LegendDefaultA");
        public static readonly LocalizableString LegendExit = new LocalizableString("LegendExit");
        public static readonly LocalizableString LegendSearch = new LocalizableString("LegendSearch");
        public static readonly LocalizableString LiveSignInInstructionsLabelCancel = new LocalizableString("LiveSignInInstructionsLabelCancel");
        public static readonly LocalizableString LiveSignInInstructionsLabelEmail = new LocalizableString("LiveSignInInstructionsLabelEmail");
        public static readonly LocalizableString LiveSignInInstructionsLabelLogin = new LocalizableString("LiveSignInInstructionsLabelLogin");
        public static readonly LocalizableString LiveSignInInstructionsLabelLoginDetails = new LocalizableString("LiveSignInInstructionsLabelLoginDetails");
        public static readonly LocalizableString LiveSignInInstructionsLabelNotCustomer = new LocalizableString("LiveSignInInstructionsLabelNotCustomer");
        public static readonly LocalizableString LiveSignInInstructionsLabelPassword = new LocalizableString("LiveSignInInstructionsLabelPassword");
        public static readonly LocalizableString LiveSignInInstructionsLabelRecover = new LocalizableString("LiveSignInInstructionsLabelRecover");
        public static readonly LocalizableString LiveSignInInstructionsLabelSubscribe = new LocalizableString("LiveSignInInstructionsLabelSubscribe");
        public static readonly LocalizableString LiveSignInInstructionsLabelSubscription = new LocalizableString("LiveSignInInstructionsLabelSubscription");
        public static readonly LocalizableString LiveSignInInstructionsLabelWatchPrograms = new LocalizableString("LiveSignInInstructionsLabelWatchPrograms");
        public static readonly LocalizableString LiveSignInInstructionsLabelWelcome = new LocalizableString("LiveSignInInstructionsLabelWelcome");
        public static readonly LocalizableString LiveSignInValidationBadCombo = new LocalizableString("LiveSignInValidationBadCombo");
        public static readonly LocalizableString LiveSignInValidationBadUsername = new LocalizableString("LiveSignInValidationBadUsername");
        /// <summary>
        /// The key is spelled "NotEmtpy" here and must stay spelled that way to match the resource
        /// entry it names.
        /// </summary>
        public static readonly LocalizableString LiveSignInValidationNotEmtpy = new LocalizableString("LiveSignInValidationNotEmtpy");
        public static readonly LocalizableString MoreButtonLabel = new LocalizableString("MoreButtonLabel");
        public static readonly LocalizableString NameLabel = new LocalizableString("NameLabel");
        public static readonly LocalizableString NuiTunerButtonLabel = new LocalizableString("NuiTunerButtonLabel");
        public static readonly LocalizableString Ok = new LocalizableString("Ok");
        public static readonly LocalizableString OptionTitleClosedCaption = new LocalizableString("OptionTitleClosedCaption");
        public static readonly LocalizableString OptionTitleFilter = new LocalizableString("OptionTitleFilter");
        public static readonly LocalizableString OptionTitleSort = new LocalizableString("OptionTitleSort");
        public static readonly LocalizableString PhoneNumberLabel = new LocalizableString("PhoneNumberLabel");
        public static readonly LocalizableString PivotLabelChannels = new LocalizableString("PivotLabelChannels");
        public static readonly LocalizableString PivotLabelFeatured = new LocalizableString("PivotLabelFeatured");
        public static readonly LocalizableString PivotLabelGames = new LocalizableString("PivotLabelGames");
        public static readonly LocalizableString PivotLabelSettings = new LocalizableString("PivotLabelSettings");
        /// <summary>
        /// Lower-case key kept as-is so it matches its resource entry.
        /// </summary>
        public static readonly LocalizableString playbackSettings = new LocalizableString("playbackSettings");
        public static readonly LocalizableString PlaybackSettingsTitle = new LocalizableString("PlaybackSettingsTitle");
        public static readonly LocalizableString PlayerOverlayPlayerGameDisplay = new LocalizableString("PlayerOverlayPlayerGameDisplay");
        public static readonly LocalizableString PlayerOverlayViewersCountDisplay = new LocalizableString("PlayerOverlayViewersCountDisplay");
        public static readonly LocalizableString PlayerStreamingCloseButton = new LocalizableString("PlayerStreamingCloseButton");
        public static readonly LocalizableString PlayerStreamingTransportBarButtonStatusText = new LocalizableString("PlayerStreamingTransportBarButtonStatusText");
        public static readonly LocalizableString PresenceBrowseCatalogueStatus = new LocalizableString("PresenceBrowseCatalogueStatus");
        public static readonly LocalizableString PresenceSharingNotificationMessage = new LocalizableString("PresenceSharingNotificationMessage");
        public static readonly LocalizableString PresenceSharingNotificationTitle = new LocalizableString("PresenceSharingNotificationTitle");
        public static readonly LocalizableString PresenceVideoPrivateSuffix = new LocalizableString("PresenceVideoPrivateSuffix");
        public static readonly LocalizableString PresenceVideoWatchingStatus = new LocalizableString("PresenceVideoWatchingStatus");
        public static readonly LocalizableString PreviouslySearched = new LocalizableString("PreviouslySearched");
        public static readonly LocalizableString QuickJumpChannelLabel = new LocalizableString("QuickJumpChannelLabel");
        public static readonly LocalizableString SD = new LocalizableString("SD");
        /// <summary>
        /// The lower-case search key is distinct from searchGeneral and SearchHint; each needs its
        /// own resource entry.
        /// </summary>
        public static readonly LocalizableString search = new LocalizableString("search");
        public static readonly LocalizableString searchGeneral = new LocalizableString("searchGeneral");
        public static readonly LocalizableString SearchHint = new LocalizableString("SearchHint");
        public static readonly LocalizableString SearchMissingResultsLabel = new LocalizableString("SearchMissingResultsLabel");
        /// <summary>
        /// Title format key; the resource text is expected to hold a placeholder for the search
        /// term.
        /// </summary>
        public static readonly LocalizableString SearchTitleFormat = new LocalizableString("SearchTitleFormat");
        public static readonly LocalizableString SettingsPivotParagraph = new LocalizableString("SettingsPivotParagraph");
        public static readonly LocalizableString SettingsPivotTermsOfServiceLabel = new LocalizableString("SettingsPivotTermsOfServiceLabel");
        /// <summary>
        /// Version format key; the resource text carries a placeholder the caller fills with the
        /// version.
        /// </summary>
        public static readonly LocalizableString SettingsPivotVersionFormat = new LocalizableString("SettingsPivotVersionFormat");
        public static readonly LocalizableString SignInInstructionsLabel = new LocalizableString("SignInInstructionsLabel");
        public static readonly LocalizableString SignInSignInButtonLabel = new LocalizableString("SignInSignInButtonLabel");
        public static readonly LocalizableString SignInSuccessInstructionsLabelCheck = new LocalizableString("SignInSuccessInstructionsLabelCheck");
        public static readonly LocalizableString SignInSuccessInstructionsLabelRegistered = new LocalizableString("SignInSuccessInstructionsLabelRegistered");
        public static readonly LocalizableString SignInSuccessInstructionsLabelSignOut = new LocalizableString("SignInSuccessInstructionsLabelSignOut");
        public static readonly LocalizableString SignInSuccessLabelCongrats = new LocalizableString("SignInSuccessLabelCongrats");
        public static readonly LocalizableString SignInSuccessLabelHome = new LocalizableString("SignInSuccessLabelHome");
        public static readonly LocalizableString SignInVuiCommand = new LocalizableString("SignInVuiCommand");
        public static readonly LocalizableString SignInWelcomeLabel = new LocalizableString("SignInWelcomeLabel");
        public static readonly LocalizableString SocialDefaultMessageFormat = new LocalizableString("SocialDefaultMessageFormat");
        public static readonly LocalizableString SocialDefaultTitleFormat = new LocalizableString("SocialDefaultTitleFormat");
        public static readonly LocalizableString SocialProgramCaptionFormat = new LocalizableString("SocialProgramCaptionFormat");
        public static readonly LocalizableString SortButtonLabel = new LocalizableString("SortButtonLabel");
        public static readonly LocalizableString SortOptionAtoZ = new LocalizableString("SortOptionAtoZ");
        public static readonly LocalizableString SortOptionRelease = new LocalizableString("SortOptionRelease");
        public static readonly LocalizableString SortOptionZtoA = new LocalizableString("SortOptionZtoA");
        /// <summary>
        /// Read by TimeSpanHelper.ToFormattedString through the literal key "TimeFormat", so
        /// renaming this key must also update that string.
        /// </summary>
        public static readonly LocalizableString TimeFormat = new LocalizableString("TimeFormat");
        public static readonly LocalizableString VideoFailedMessage = new LocalizableString("VideoFailedMessage");
        public static readonly LocalizableString VideoFailedTryAgain = new LocalizableString("VideoFailedTryAgain");
        public static readonly LocalizableString VideoNotLoadingMessage = new LocalizableString("VideoNotLoadingMessage");
        public static readonly LocalizableString VideoReloadingMessage = new LocalizableString("VideoReloadingMessage");
        public static readonly LocalizableString ViewMoreActionTileTitle = new LocalizableString("ViewMoreActionTileTitle");
        public static readonly LocalizableString ViewMoreChannelsActionTileSubtitle = new LocalizableString("ViewMoreChannelsActionTileSubtitle");
        public static readonly LocalizableString ViewMoreGames = new LocalizableString("ViewMoreGames");
        public static readonly LocalizableString ViewMoreGamesActionTileSubtitle = new LocalizableString("ViewMoreGamesActionTileSubtitle");
        public static readonly LocalizableString ViewTopChannels = new LocalizableString("ViewTopChannels");
        public static readonly LocalizableString WebsiteLabel = new LocalizableString("WebsiteLabel");

    }
}
