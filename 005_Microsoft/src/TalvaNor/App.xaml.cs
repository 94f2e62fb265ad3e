using System.Collections.Generic;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Controls;
using Microsoft.Xbox.Input;
using Microsoft.Xbox.Samples.Video.Common.Authentication;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Common.Logging;
using Microsoft.Xbox.Samples.Video.Common.Network;
using Microsoft.Xbox.Samples.Video.Common.Serialization;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.DeepLinking;
using Microsoft.Xbox.Samples.Video.Services.Legend;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Services.ParentalControl;
using Microsoft.Xbox.Samples.Video.Services.Presence;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xbox.Samples.Video.Services.SocialNetwork;
using Microsoft.Xbox.Samples.Video.Services.Sound;
using Microsoft.Xbox.Samples.Video.Services.UserStorage;
using Microsoft.Xbox.Samples.Video.Services.VuiApp;
using Microsoft.Xbox.Samples.Video.Services.XboxAuthorization;
using Microsoft.Xbox.Samples.Video.UI.AdvertisementPlayer;
using TalvaNor.Services;
using TalvaNor.Services.API;
using TalvaNor.Services.DeepLinking;
using TalvaNor.Services.Logging;
using TalvaNor.Services.ParentalControl;
using TalvaNor.Services.SearchHistory;
using TalvaNor.UI.Player;

namespace TalvaNor
{
    /// <summary>
    /// The application the console loads: it registers each service with its implementation,
    /// shows the frame, starts the services and tells them the app has started.
    /// </summary>
    public partial class App : Application
    {
        private readonly List<IAppService> services = new List<IAppService>();

        public App()
        {
            this.Startup += this.OnStartup;
            this.Exit += this.OnExit;
            this.InitializeComponent();
        }

        private void OnStartup(object sender, StartupEventArgs e)
        {
            IoC.DeclareInit();
            IoC.Register<IMessenger>(Messenger.Default);
            IoC.RegisterAsSingleton<INavigationService, NavigationService>();
            IoC.RegisterAsSingleton<ILegendService, LegendService>();
            IoC.RegisterAsSingleton<IGlobalVuiAppService, GlobalVuiAppService>();
            IoC.RegisterAsSingleton<IVuiViewService, VuiViewService>();
            IoC.RegisterAsSingleton<ISoundService, SoundService>();
            IoC.RegisterAsSingleton<IKinectService, KinectService>();
            IoC.RegisterAsSingleton<ISignedInGamersProvider, SignedInGamersProvider>();
            IoC.RegisterAsSingleton<IAuthenticationService, AuthenticationService>();
            IoC.RegisterAsSingleton<IXboxAuthTokenRequestMaker, XboxAuthTokenRequestMaker>();
            IoC.RegisterAsSingleton<IDeepLinkLaunchService, DeepLinkLaunchService>();
            IoC.RegisterAsSingleton<IParentalControlService, ParentalControlService>();
            IoC.RegisterAsSingleton<IParentalControlsAccessChecker, ParentalControlsAccessChecker>();
            IoC.RegisterAsSingleton<IUserSettingsDataRepository, LocalStorageUserSettingsDataRepository>();
            IoC.RegisterAsSingleton<IUserStorageService, UserStorageService>();
            IoC.RegisterAsSingleton<ISearchHistoryDataRepository, LocalStorageSearchDataProvider>();
            IoC.RegisterAsSingleton<ISearchDataProvider, TwitchSearchDataProvider>();
            IoC.RegisterAsSingleton<ITwitchService, TwitchService>();
            IoC.RegisterAsSingleton<ITwitchVideoService, TwitchVideoService>();
            IoC.RegisterAsSingleton<IPlaybackProgressDataRepository, TwitchPlaybackProgressDataRepository>();
            IoC.RegisterAsSingleton<IMixpanelEventFactory, MixpanelEventFactory>();
            IoC.RegisterAsSingleton<IMixpanelLoggingService, MixpanelLoggingService>();
            IoC.RegisterAsSingleton<ILocalStorageMixpanelDataProvider, LocalStorageMixpanelDataProvider>();
            IoC.RegisterAsSingleton<IPlayerMinuteTickEventPublisher, PlayerMinuteTickEventPublisher>();
            IoC.RegisterAsSingleton<INetworkWebRequestMaker, NetworkWebRequestMaker>();
            IoC.RegisterAsSingleton<ISerialization, XmlSerialization>();
            IoC.RegisterAsSingleton<IMessageBoxService, MessageBoxService>();
            IoC.RegisterAsSingleton<IBroadcastPresenceDialogProvider, BroadcastPresenceDialogProvider>();
            IoC.RegisterAsSingleton<IBroadcastPresenceAction, BroadcastPlaybackPresenceAction>();
            IoC.RegisterAsSingleton<IPresenceService, PresenceService>();
            IoC.RegisterAsSingleton<ISocialLinkProvider, BingSocialLinkPostProvider>();
            IoC.RegisterAsSingleton<ISocialNetworkPostInvoker, SocialNetworkPostInvoker>();
            IoC.RegisterAsSingleton<IAdvertisementPlaybackInvoker, AdvertisementPlaybackInvoker>();
            IoC.RegisterAsSingleton<IAuthenticatedUserRepository, AuthenticatedUserRepository>();
            IoC.RegisterAsSingleton<IExceptionLoggingService, AirbrakeExceptionLoggingService>();
            IoC.RegisterAsSingleton<IAuthenticationProvider, AuthenticationProvider>();
            IoC.RegisterAsSingleton<IAdvertisementProvider, AdvertisementProvider>();

            this.RootVisual = new XboxApplicationFrame();
            foreach (var serviceType in AppServiceTypes)
            {
                var service = (IAppService)IoC.Get(serviceType);
                this.services.Add(service);
                service.StartService();
            }

            Messenger.Default.Send(new XboxApplicationFrameLoadedMessage());
            Messenger.Default.Send(new ApplicationStartupMessage
            {
                InitializationParameters = e.InitParams,
                EngagedUserIndex = Kinect.EngagedUserInformation.PlayerIndex
            });
            IoC.DeclareReady();
        }

        private void OnExit(object sender, System.EventArgs e)
        {
            foreach (var service in this.services)
            {
                service.StopService();
            }

            this.services.Clear();
        }

        /// <summary>
        /// The services started with the application and stopped when it exits.
        /// </summary>
        private static readonly System.Type[] AppServiceTypes =
        {
            typeof(INavigationService), typeof(ILegendService), typeof(IGlobalVuiAppService), typeof(IVuiViewService),
            typeof(ISoundService), typeof(IKinectService), typeof(ISignedInGamersProvider), typeof(IAuthenticationService),
            typeof(IXboxAuthTokenRequestMaker), typeof(IDeepLinkLaunchService), typeof(IParentalControlService),
            typeof(IUserSettingsDataRepository), typeof(IUserStorageService), typeof(ISocialNetworkPostInvoker),
            typeof(AdultOnlyParentalControlMonitorService), typeof(AppBornEventPublisher)
        };
    }
}
