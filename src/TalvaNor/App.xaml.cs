/*
 * Boots the application through IoC. The constructor hooks Startup and Exit. OnStartup registers
 * the messenger, then registers each interface with its implementation as a singleton through
 * Register, which also records in appServiceTypes every registration whose implementation is an
 * IAppService. OnStartup then sets the root frame, resolves and starts each recorded service in
 * order, keeping the instances in services, sends the frame-loaded and startup messages and
 * declares the container ready. OnExit stops the kept services in the order they started.
 */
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
        /// <summary>
        /// Instances that were resolved and started, in start order; only these get StopService on
        /// exit.
        /// </summary>
        private readonly List<IAppService> services = new List<IAppService>();

        /// <summary>
        /// The services started with the application and stopped when it exits.
        /// </summary>
        private readonly List<System.Type> appServiceTypes = new List<System.Type>();

        public App()
        {
            this.Startup += this.OnStartup;
            this.Exit += this.OnExit;
            // Loads the markup half of this partial class.
            this.InitializeComponent();
        }

        private void OnStartup(object sender, StartupEventArgs e)
        {
            // Opens the registration phase; DeclareReady at the end of OnStartup closes it only
            // after every service has started and both messages have gone out.
            IoC.DeclareInit();
            // The default messenger is registered as an existing instance, bypassing Register, so
            // it is never recorded as an app service; the messages at the end of startup go
            // through this same instance.
            IoC.Register<IMessenger>(Messenger.Default);
            // Order matters: app-service interfaces enter appServiceTypes in the order of these
            // calls, and that is the order in which they are started and stopped.
            this.Register<INavigationService, NavigationService>();
            this.Register<ILegendService, LegendService>();
            this.Register<IGlobalVuiAppService, GlobalVuiAppService>();
            this.Register<IVuiViewService, VuiViewService>();
            this.Register<ISoundService, SoundService>();
            this.Register<IKinectService, KinectService>();
            this.Register<ISignedInGamersProvider, SignedInGamersProvider>();
            this.Register<IAuthenticationService, AuthenticationService>();
            this.Register<IXboxAuthTokenRequestMaker, XboxAuthTokenRequestMaker>();
            this.Register<IDeepLinkLaunchService, DeepLinkLaunchService>();
            this.Register<IParentalControlService, ParentalControlService>();
            this.Register<IParentalControlsAccessChecker, ParentalControlsAccessChecker>();
            this.Register<IUserSettingsDataRepository, LocalStorageUserSettingsDataRepository>();
            this.Register<IUserStorageService, UserStorageService>();
            this.Register<ISearchHistoryDataRepository, LocalStorageSearchDataProvider>();
            this.Register<ISearchDataProvider, TwitchSearchDataProvider>();
            this.Register<ITwitchService, TwitchService>();
            this.Register<ITwitchVideoService, TwitchVideoService>();
            this.Register<IPlaybackProgressDataRepository, TwitchPlaybackProgressDataRepository>();
            this.Register<IMixpanelEventFactory, MixpanelEventFactory>();
            this.Register<IMixpanelLoggingService, MixpanelLoggingService>();
            this.Register<ILocalStorageMixpanelDataProvider, LocalStorageMixpanelDataProvider>();
            this.Register<IPlayerMinuteTickEventPublisher, PlayerMinuteTickEventPublisher>();
            this.Register<INetworkWebRequestMaker, NetworkWebRequestMaker>();
            this.Register<ISerialization, XmlSerialization>();
            this.Register<IMessageBoxService, MessageBoxService>();
            this.Register<IBroadcastPresenceDialogProvider, BroadcastPresenceDialogProvider>();
            this.Register<IBroadcastPresenceAction, BroadcastPlaybackPresenceAction>();
            this.Register<IPresenceService, PresenceService>();
            this.Register<ISocialLinkProvider, BingSocialLinkPostProvider>();
            this.Register<ISocialNetworkPostInvoker, SocialNetworkPostInvoker>();
            this.Register<IAdvertisementPlaybackInvoker, AdvertisementPlaybackInvoker>();
            this.Register<IAuthenticatedUserRepository, AuthenticatedUserRepository>();
            this.Register<IExceptionLoggingService, AirbrakeExceptionLoggingService>();
            this.Register<IAuthenticationProvider, AuthenticationProvider>();
            this.Register<IAdvertisementProvider, AdvertisementProvider>();

            // These two are not registered here and are added by concrete type, so they start
            // after every app service found among the registrations above.
            this.appServiceTypes.Add(typeof(AdultOnlyParentalControlMonitorService));
            this.appServiceTypes.Add(typeof(AppBornEventPublisher));

            // The frame becomes the root visual before any service starts.
            this.RootVisual = new XboxApplicationFrame();
            foreach (var serviceType in this.appServiceTypes)
            {
                // Resolving an interface type yields the singleton that Register bound to it. The
                // cast holds for registered entries because Register adds only those whose
                // implementation is an IAppService; the two types added by hand must implement it
                // themselves, or this throws InvalidCastException.
                var service = (IAppService)IoC.Get(serviceType);
                // The service is kept before StartService runs, so a service whose start throws is
                // still in the list that OnExit stops.
                this.services.Add(service);
                service.StartService();
            }

            // MVVM Light delivers a message only to recipients registered at send time, so sending
            // after every StartService lets services that subscribe while starting receive both
            // messages.
            Messenger.Default.Send(new XboxApplicationFrameLoadedMessage());
            // Passes on the launch parameters and the player index of the user Kinect reports as
            // engaged.
            Messenger.Default.Send(new ApplicationStartupMessage
            {
                InitializationParameters = e.InitParams,
                EngagedUserIndex = Kinect.EngagedUserInformation.PlayerIndex
            });
            IoC.DeclareReady();
        }

        private void OnExit(object sender, System.EventArgs e)
        {
            // Stops in start order, not in reverse.
            foreach (var service in this.services)
            {
                service.StopService();
            }

            // Emptied so that a later pass stops nothing twice.
            this.services.Clear();
        }

        /// <summary>
        /// Registers the service as a singleton, to be started with the application when it is an
        /// application service.
        /// </summary>
        private void Register<TFrom, TTo>()
            where TFrom : class
            where TTo : class, TFrom
        {
            IoC.RegisterAsSingleton<TFrom, TTo>();
            // The test is on the implementation, but the interface is what gets recorded. For
            // example, Register<IFoo, Foo>() with Foo implementing IAppService adds typeof(IFoo),
            // which IoC.Get later turns back into the same Foo singleton.
            if (typeof(IAppService).IsAssignableFrom(typeof(TTo)))
            {
                this.appServiceTypes.Add(typeof(TFrom));
            }
        }
    }
}
