/*
 * Adds voice commands for back, home and search to the shared VuiBar. When the frame-loaded
 * message arrives, it wires the shared GoBack command and builds home and search commands whose
 * phrases go into one grammar. It then loads that grammar and starts recognition. After each
 * navigation it rebuilds which commands the bar shows, based on the current page's legend type.
 * Voice back is honored only while the legend service reports navigate-back enabled, so voice and
 * gamepad share one throttle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Controls;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Localization = Microsoft.Xbox.Samples.Video.Common.Resources.Localization;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.Navigation;

namespace Microsoft.Xbox.Samples.Video.Services.VuiApp
{
    /// <summary>
    /// Registers global commands like back and home
    /// </summary>
    public class GlobalVuiAppService : IAppService, IGlobalVuiAppService
    {
        /// <summary>
        /// Commands this service last put on the bar; each rebuild removes exactly these entries
        /// before adding new ones, leaving other entries alone.
        /// </summary>
        private readonly List<VuiCommand> activePrimaryCommands = new List<VuiCommand>();
        private readonly List<VuiCommand> activeSecondaryCommands = new List<VuiCommand>();
        /// <summary>
        /// One grammar holding both the home and the search phrase, loaded into VuiBar after both
        /// are added.
        /// </summary>
        private readonly VuiGrammar serviceGrammar = new VuiGrammar();
        private VuiCommand homeCommand;
        private VuiCommand searchCommand;

        /// <summary>
        /// Assigned only in InitializeGoHomeCommand, so it stays null until the frame-loaded
        /// message has been handled.
        /// </summary>
        public VuiCommand HomeCommand
        {
            get { return homeCommand; }
            private set { homeCommand = value; }
        }

        public VuiCommand SearchCommand
        {
            get { return searchCommand; }
            private set { searchCommand = value; }
        }

        public void StartService()
        {
            Messenger.Default.Register<XboxApplicationFrameLoadedMessage>( this, OnXboxApplicationFrameLoaded );
        }

        public void StopService()
        {
            // Recognition is stopped before the handlers are detached.
            VuiBar.Current.StopRecognition();
            Messenger.Default.Unregister<XboxApplicationFrameLoadedMessage>( this, OnXboxApplicationFrameLoaded );
            Messenger.Default.Unregister<NavigatedMessage>( this, OnNavigatedMessage );
            VuiCommands.GoBack.Executed -= OnGoBackOnExecuted;
        }

        private void OnXboxApplicationFrameLoaded(XboxApplicationFrameLoadedMessage msg)
        {
            // Unregistering first keeps a repeated frame-loaded message from adding a second
            // navigation handler.
            Messenger.Default.Unregister<NavigatedMessage>( this, OnNavigatedMessage );
            Messenger.Default.Register<NavigatedMessage>( this, OnNavigatedMessage );

            // An unsupported user language only disables the bar; the grammar is still loaded and
            // recognition still started.
            if ( Localization.UnsupportedUserLanguage )
            {
                VuiBar.Current.IsEnabled = false;
            }

            InitializeGoBackCommand();

            InitializeGoHomeCommand( serviceGrammar );
            InitializeSearchCommand( serviceGrammar );

            // Loaded only after both phrases have been added, so the grammar contains them.
            VuiBar.Current.LoadGrammar( serviceGrammar );

            VuiBar.Current.StartRecognition();
        }

        [SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" )]
        private void InitializeSearchCommand(VuiGrammar grammar)
        {
            string phrase = Localize.GoToSearchCommand;
            // The same localized string serves as phrase text, semantic value and display text.
            grammar.AddPhrase( phrase, phrase );

            SearchCommand = new VuiCommand()
            {
                SemanticValue = phrase,
                DisplayText = phrase,
                Persistence = VuiPersistence.Local,
                TargetCommand =
                    new RelayCommand(()=> Messenger.Default.Send<NavigateToMessage>( new NavigateToMessage(Messages.Pages.SearchPage) ) )
            };
        }

        [SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" )]
        private void InitializeGoHomeCommand(VuiGrammar grammar)
        {
            string phrase = Localize.GoToHomeCommand;
            grammar.AddPhrase( phrase, phrase );

            HomeCommand = new VuiCommand()
            {
                SemanticValue = phrase,
                DisplayText = phrase,
                Persistence = VuiPersistence.Local,
                TargetCommand =
                    new RelayCommand(()=> Messenger.Default.Send<NavigateToMessage>( new NavigateToMessage(Messages.Pages.LandingPage) ) )
            };
        }

        private void InitializeGoBackCommand()
        {
            VuiCommands.GoBack.Persistence = VuiPersistence.Local;
            // GoBack is a shared command, so the handler is detached first and a repeated
            // frame-loaded message does not attach it twice.
            VuiCommands.GoBack.Executed -= OnGoBackOnExecuted;
            VuiCommands.GoBack.Executed += OnGoBackOnExecuted;

        }

        /// <summary>
        /// When the legend service has back blocked, the voice command is dropped rather than
        /// deferred.
        /// </summary>
        private void OnGoBackOnExecuted(object obj, VuiCommandExecutedEventArgs arg)
        {
            if ( IoC.Get<Legend.ILegendService>().IsNavigateBackEnabled )
            {
                IoC.Get<IMessenger>().Send<NavigateBackMessage>( new NavigateBackMessage() );
            }
        }

        private void OnNavigatedMessage(NavigatedMessage message)
        {
            // A navigation message without a navigation item is treated as an error, not ignored.
            if ( message == null || message.RefAppNavigationItem == null )
            {
                throw new InvalidOperationException( "null or invalid Navigation message" );
            }
            
            ReRegisterCommands();
        }

        public void ReRegisterCommands()
        {
            // Queued through DispatcherHelper; the old commands are removed before the current
            // page is checked.
            DispatcherHelper.BeginInvoke( () =>
            {
                this.activePrimaryCommands.ForEach( command => VuiBar.Current.PrimaryCommands.Remove( command ) );
                this.activePrimaryCommands.Clear();

                this.activeSecondaryCommands.ForEach( command => VuiBar.Current.SecondaryCommands.Remove( command ) );
                this.activeSecondaryCommands.Clear();

                var rootVisual = Application.Current.RootVisual as XboxApplicationFrame;
                // If the root is not a frame, or its content is not a navigation item, the bar is
                // left without any of this service's commands.
                if ( rootVisual == null )
                {
                    return;
                }
                var appFrameItem = RootVisual.Content as IRefAppNavigationItem;
                if ( appFrameItem == null )
                {
                    return;
                }

                // Worked cases: Home or Endpoint gets GoBack plus Search, and a ModalDialog whose
                // back action exits the app gets no commands. Any other ModalDialog gets only
                // GoBack, and other legend types get GoBack, Home and Search.
                switch ( appFrameItem.LegendType )
                {
                    case NavigationItemType.Home:
                        this.activePrimaryCommands.Add(VuiCommands.GoBack);
                         break;
                    case NavigationItemType.Endpoint:
                        this.activePrimaryCommands.Add(VuiCommands.GoBack);
                        break;
                    case NavigationItemType.ModalDialog:
                        if (appFrameItem.BackActionValue != BackAction.ExitApp)
                        {
                            this.activePrimaryCommands.Add(VuiCommands.GoBack);
                        }
                        break;
                    default:
                        this.activePrimaryCommands.Add(VuiCommands.GoBack);
                        this.activeSecondaryCommands.Add(HomeCommand);
                        break;
                }

                // Search is left out only for modal dialogs.
                if ( appFrameItem.LegendType != NavigationItemType.ModalDialog )
                {
                    this.activeSecondaryCommands.Add(SearchCommand);
                }
                this.activePrimaryCommands.ForEach( command => VuiBar.Current.PrimaryCommands.Add( command ) );
                this.activeSecondaryCommands.ForEach( command => VuiBar.Current.SecondaryCommands.Add( command ) );
            } );
        }
        private XboxApplicationFrame RootVisual { get { return Application.Current.RootVisual as XboxApplicationFrame; } }

    }
}
