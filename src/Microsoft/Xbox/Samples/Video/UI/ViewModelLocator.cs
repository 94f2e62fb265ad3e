/*
 * Exposes a fixed set of view models as read-only properties, so each can be reached by property
 * name from one object. Every getter passes its own property type straight to IoC.Get<T>(). The
 * locator therefore holds no state, caches nothing and builds nothing itself. Whether a read
 * returns a new or a shared instance is decided by how that type is set up in IoC. The using
 * directives bring in the namespaces of the unqualified view model types, while the TalvaNor.UI
 * types are written out in full. Reading a property depends on its type being resolvable through
 * IoC at that moment.
 */
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.UI.FamilySettings;
using Microsoft.Xbox.Samples.Video.UI.Player;
using Microsoft.Xbox.Samples.Video.UI.AdvertisementPlayer;
using Microsoft.Xbox.Samples.Video.UI.MoreOverflow;
using Microsoft.Xbox.Samples.Video.UI.Search;
using Microsoft.Xbox.Samples.Video.UI.SignIn;
using Microsoft.Xbox.Samples.Video.UI.ErrorPrompt;
using Microsoft.Xbox.Samples.Video.UI.SignInAssociate;
using Microsoft.Xbox.Samples.Video.UI.Authentication;
using Microsoft.Xbox.Samples.Video.UI.OptionSelector;
using Microsoft.Xbox.Samples.Video.UI.ChannelTuner;
using Microsoft.Xbox.Samples.Video.UI.PlaybackSettings;
using Microsoft.Xbox.Samples.Video.UI.UsageSetting;

namespace Microsoft.Xbox.Samples.Video.UI
{
    /// <summary>
    /// Has no fields and only the implicit parameterless constructor, so any number of instances
    /// behave alike and all resolve through the same IoC.Get calls.
    /// </summary>
    public class ViewModelLocator
    {
        #region Data Binding Properties

        /// <summary>
        /// The getter calls IoC.Get on every read rather than storing the result, so two reads can
        /// yield different objects if IoC hands out new ones. There is no setter and no change
        /// notification, so a binding keeps whatever object it read at that time.
        /// </summary>
        public ContentControlSettingsViewModel ContentControlSettingsViewModel
        {
            get
            {
                return IoC.Get<ContentControlSettingsViewModel>();
            }
        }

        public FamilySettingsViewModel FamilySettingsViewModel
        {
            get
            {
                return IoC.Get<FamilySettingsViewModel>();
            }
        }

        /// <summary>
        /// The type is fully qualified because no using directive here imports the TalvaNor.UI
        /// namespaces; the same holds for every TalvaNor property below.
        /// </summary>
        public TalvaNor.UI.Pivots.Featured.FeaturedPivotViewModel FeaturedPivotViewModel
        {
            get
            {
                return IoC.Get<TalvaNor.UI.Pivots.Featured.FeaturedPivotViewModel>();
            }
        }

        public PlayerViewModel PlayerViewModel
        {
            get
            {
                return IoC.Get<PlayerViewModel>();
            }
        }

        public AdvertisementPlayerViewModel AdvertisementPlayerViewModel
        {
            get
            {
                return IoC.Get<AdvertisementPlayerViewModel>();
            }
        }

        public TalvaNor.UI.LandingPage.LandingPageViewModel LandingPageViewModel
        {
            get
            {
                return IoC.Get<TalvaNor.UI.LandingPage.LandingPageViewModel>();
            }
        }

        public MoreOverflowViewModel MoreOverflowViewModel
        {
            get
            {
                return IoC.Get<MoreOverflowViewModel>();
            }
        }

        public SignInViewModel SignInViewModel
        {
            get
            {
                return IoC.Get<SignInViewModel>();
            }
        }

        public ErrorPromptViewModel ErrorPromptViewModel
        {
            get
            {
                return IoC.Get<ErrorPromptViewModel>();
            }
        }

        public TalvaNor.UI.Pivots.Settings.SettingsPivotViewModel SettingsPivotViewModel
        {
            get
            {
                return IoC.Get<TalvaNor.UI.Pivots.Settings.SettingsPivotViewModel>();
            }
        }

        public TalvaNor.UI.Pivots.Search.SearchPivotViewModel SearchPivotViewModel
        {
            get
            {
                return IoC.Get<TalvaNor.UI.Pivots.Search.SearchPivotViewModel>();
            }
        }

        /// <summary>
        /// This is a separate type from SearchPivotViewModel above and is resolved by its own
        /// IoC.Get call.
        /// </summary>
        public SearchViewModel SearchViewModel
        {
            get
            {
                return IoC.Get<SearchViewModel>();
            }
        }

        /// <summary>
        /// AssociateUserViewModel and AssociateSucceededViewModel are resolved independently; the
        /// locator does not pass anything between them.
        /// </summary>
        public AssociateUserViewModel AssociateUserViewModel
        {
            get
            {
                return IoC.Get<AssociateUserViewModel>();
            }
        }

        public AssociateSucceededViewModel AssociateSucceededViewModel
        {
            get
            {
                return IoC.Get<AssociateSucceededViewModel>();
            }
        }

        public AuthenticationViewModel AuthenticationViewModel
        {
            get
            {
                return IoC.Get<AuthenticationViewModel>();
            }
        }

        public OptionSelectorViewModel OptionSelectorViewModel
        {
            get
            {
                return IoC.Get<OptionSelectorViewModel>();
            }
        }

        public ChannelTunerViewModel ChannelTunerViewModel
        {
            get
            {
                return IoC.Get<ChannelTunerViewModel>();
            }
        }

        public PlaybackSettingsViewModel PlaybackSettingsViewModel
        {
            get
            {
                return IoC.Get<PlaybackSettingsViewModel>();
            }
        }

        public UsageSettingViewModel UsageSettingViewModel
        {
            get
            {
                return IoC.Get<UsageSettingViewModel>();
            }
        }

        public TalvaNor.UI.Pivots.Games.GamesPivotViewModel GamesPivotViewModel
        {
            get
            {
                return IoC.Get<TalvaNor.UI.Pivots.Games.GamesPivotViewModel>();
            }
        }

        public TalvaNor.UI.ChannelsForGame.ChannelsForGameViewModel ChannelsForGameViewModel
        {
            get
            {
                return IoC.Get<TalvaNor.UI.ChannelsForGame.ChannelsForGameViewModel>();
            }
        }

        public TalvaNor.UI.AllGames.AllGamesViewModel AllGamesViewModel
        {
            get
            {
                return IoC.Get<TalvaNor.UI.AllGames.AllGamesViewModel>();
            }
        }

        public TalvaNor.UI.AllChannels.AllChannelsViewModel AllChannelsViewModel
        {
            get
            {
                return IoC.Get<TalvaNor.UI.AllChannels.AllChannelsViewModel>();
            }
        }

        /// <summary>
        /// A new view model is added the same way: a get-only property named after its type that
        /// returns IoC.Get of that type, with the type set up in IoC before the property is read.
        /// </summary>
        public TalvaNor.UI.Pivots.Channels.ChannelsPivotViewModel ChannelsPivotViewModel
        {
            get
            {
                return IoC.Get<TalvaNor.UI.Pivots.Channels.ChannelsPivotViewModel>();
            }
        }

        public TalvaNor.UI.HelpAndTerms.HelpAndTermsViewModel HelpAndTermsViewModel
        {
            get
            {
                return IoC.Get<TalvaNor.UI.HelpAndTerms.HelpAndTermsViewModel>();
            }
        }

        /// <summary>
        /// The type lives in TalvaNor.UI.Player, which is not the imported
        /// Microsoft.Xbox.Samples.Video.UI.Player namespace that supplies PlayerViewModel. The full
        /// name keeps the two namespaces apart.
        /// </summary>
        public TalvaNor.UI.Player.PlayerStreamingQualityItemViewModel PlayerStreamingQualityItemViewModel
        {
            get
            {
                return IoC.Get<TalvaNor.UI.Player.PlayerStreamingQualityItemViewModel>();
            }
        }

        #endregion //Data Binding Properties
    }
}
