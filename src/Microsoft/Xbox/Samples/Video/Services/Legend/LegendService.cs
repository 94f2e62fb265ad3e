/*
 * Listens for the application frame being loaded, then hooks gamepad buttons on the root frame and
 * maps B/Back, X and Y to actions, with matching legend texts set on the frame. After each
 * navigation the X action and the button labels are chosen again from the current page's legend
 * type. Pressing a mapped button blocks all mapped buttons and starts a ten-second timer whose
 * tick unblocks them, unless IsNavigateBackEnabled is set to true sooner. StartService must run
 * before IsNavigateBackEnabled is set, because the setter uses the timer StartService creates.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Controls;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Localization = Microsoft.Xbox.Samples.Video.Common.Resources.Localization;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Services.Sound;

namespace Microsoft.Xbox.Samples.Video.Services.Legend
{
    public class LegendService : IAppService, ILegendService
    {
        /// <summary>
        /// Actions run for B/Back, X and Y; a null action makes its button do nothing. B is
        /// assigned when the frame loads, while X and Y are set or cleared in ReRegisterCommands.
        /// </summary>
        private Action gamePadActionB;
        private Action gamePadActionX;
        private Action gamePadActionY;
        /// <summary>
        /// Gate for every mapped button, read and written only through IsNavigateBackEnabled.
        /// </summary>
        private bool navigateBackEnabled;
        /// <summary>
        /// Created in StartService; its tick sets the gate back to true.
        /// </summary>
        private DispatcherTimer navigateBackTimer;

        [Inject]
        public ISoundService SoundService { get; set; }
        
        public void StartService()
        {
            Messenger.Default.Register<XboxApplicationFrameLoadedMessage>(this, XboxApplicationFrameLoadedMessageHandler);

            // After a button action, input stays blocked for at most ten seconds.
            this.navigateBackTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds( 10 ) };
            this.navigateBackTimer.Tick += NavigateBackTimerTick;

            // This assignment needs the timer created just above, since the setter calls into it.
            IsNavigateBackEnabled = true;
        }

        public void StopService()
        {
            Messenger.Default.Unregister<XboxApplicationFrameLoadedMessage>( this, XboxApplicationFrameLoadedMessageHandler );
            Messenger.Default.Unregister<NavigatedMessage>( this, OnNavigatedMessage );
        }

        void XboxApplicationFrameLoadedMessageHandler(XboxApplicationFrameLoadedMessage message)
        {
            if (RootVisual != null)
            {
                // Button handling is attached only once the frame raises Loaded, not when the
                // message arrives.
                RootVisual.Loaded += new RoutedEventHandler(this.OnLoaded);
                Microsoft.Xbox.Controls.Legend.SetAButtonText(RootVisual, Localize.LegendDefaultA);
                this.gamePadActionB = SendGoBackMessage;
                // Unregistering first keeps a repeated frame-loaded message from adding a second
                // navigation handler.
                Messenger.Default.Unregister<NavigatedMessage>( this, OnNavigatedMessage );
                Messenger.Default.Register<NavigatedMessage>( this, OnNavigatedMessage );
            }
        }

        /// <summary>
        /// Returns null when the root visual is not an XboxApplicationFrame, and callers then skip
        /// their work.
        /// </summary>
        private static XboxApplicationFrame RootVisual 
        { 
            get 
            { 
                return Application.Current.RootVisual as XboxApplicationFrame; 
            } 
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (RootVisual != null)
            {
                RootVisual.GamePadButtonDown += GamePadButtonDown;
            }
        }

        private void GamePadButtonDown(object sender, GamePadButtonEventArgs e)
        {
            // While blocked, presses are dropped and not queued.
            if ( IsNavigateBackEnabled == false )
            {
                return;
            }
            switch ( e.Button )
            {
            case GamePadButton.B:
            case GamePadButton.Back:
                if ( this.gamePadActionB != null )
                {
                    // The gate is closed before the action runs, so a second press during the
                    // resulting navigation is ignored until the timer fires or someone sets the
                    // flag to true.
                    IsNavigateBackEnabled = false;
                    this.gamePadActionB();
                }
                break;
            case GamePadButton.X:
                if ( this.gamePadActionX != null )
                {
                    IsNavigateBackEnabled = false;
                    this.gamePadActionX();
                }
                break;
            case GamePadButton.Y:
                if ( this.gamePadActionY != null )
                {
                    IsNavigateBackEnabled = false;
                    this.gamePadActionY();
                }
                break;
            }
        }

        void OnNavigatedMessage(NavigatedMessage message)
        {
            if (message != null)
            {
                ReRegisterCommands();
            }
        }

        /// <summary>
        /// Looks up the text for the given key and sets it as the A label on the element passed in,
        /// not on the root frame.
        /// </summary>
        public void SetAButtonTextLocalizationKey(FrameworkElement frameworkElement, string legendTextLocalizationKey)
        {
            Microsoft.Xbox.Controls.Legend.SetAButtonText(frameworkElement, Localization.GetByLocalizationKey(legendTextLocalizationKey));
        }
        
        /// <summary>
        /// Every set stops a running timer. Setting false then restarts it from zero, so each block
        /// lasts a full ten seconds. Setting true leaves the timer stopped.
        /// </summary>
        public bool IsNavigateBackEnabled
        {
            get { return this.navigateBackEnabled; }
            set
            {
                this.navigateBackEnabled = value;
                if ( this.navigateBackTimer.IsEnabled )
                {
                    this.navigateBackTimer.Stop();
                }
                if ( this.navigateBackEnabled == false )
                {
                    this.navigateBackTimer.Start();
                }
            }
        }

        public void ReRegisterCommands()
        {
            // The update is queued through DispatcherHelper rather than run inline.
            DispatcherHelper.BeginInvoke( () =>
            {
                var rootVisual = Application.Current.RootVisual as XboxApplicationFrame;
                if ( rootVisual == null )
                {
                    return;
                }
                var appFrameItem = RootVisual.Content as IRefAppNavigationItem;
                if ( appFrameItem == null )
                {
                    return;
                }

                // Only the B label changes here; the B action stays SendGoBackMessage. For
                // example, Home shows exit and clears X, Y is left as it was, and a page type not
                // listed shows back and wires X to the landing page.
                switch ( appFrameItem.LegendType )
                {
                    case NavigationItemType.Home:
                        Microsoft.Xbox.Controls.Legend.SetBButtonText(RootVisual, Localize.LegendExit);
                        Microsoft.Xbox.Controls.Legend.SetXButtonText(RootVisual, string.Empty);
                        this.gamePadActionX = null;
                        break;
                    case NavigationItemType.Endpoint:
                    case NavigationItemType.ModalDialog:
                        // An Endpoint or ModalDialog page whose back action exits the app shows
                        // the exit label on B; any other back action shows back.
                        if (appFrameItem.BackActionValue == BackAction.ExitApp)
                        {
                            Microsoft.Xbox.Controls.Legend.SetBButtonText(RootVisual, Localize.LegendExit);
                        }
                        else
                        {
                            Microsoft.Xbox.Controls.Legend.SetBButtonText(RootVisual, Localize.LegendBack);
                        }
                        Microsoft.Xbox.Controls.Legend.SetXButtonText(RootVisual, string.Empty);
                        this.gamePadActionX = null;
                        Microsoft.Xbox.Controls.Legend.SetYButtonText(RootVisual, string.Empty);
                        this.gamePadActionY = null;
                        break;
                    default:
                        Microsoft.Xbox.Controls.Legend.SetBButtonText(RootVisual, Localize.LegendBack);
                        Microsoft.Xbox.Controls.Legend.SetXButtonText(RootVisual, Localize.LegendAppHome);
                        this.gamePadActionX = SendGoAppHomeMessage;
                        break;
                }
            } );
        }

        /// <summary>
        /// Setting true stops the timer, so it ticks once per block.
        /// </summary>
        private void NavigateBackTimerTick(object sender, EventArgs e)
        {
            IsNavigateBackEnabled = true;
        }



        /// <summary>
        /// Wired to X only for legend types other than Home, Endpoint and ModalDialog.
        /// </summary>
        private static void SendGoAppHomeMessage()
        {
            Messenger.Default.Send(new NavigateToMessage(Messages.Pages.LandingPage));
        }

        private static void SendCloseSearchMessage()
        {
            Messenger.Default.Send(new NavigateBackMessage());
        }

        private static void SendGoToSearchMessage()
        {
        }

        /// <summary>
        /// The back sound plays only when a sound service was injected. The navigate-back message
        /// is sent either way.
        /// </summary>
        private void SendGoBackMessage()
        {
            if ( SoundService != null )
            {
                SoundService.PlayNavigateBackSound();
            }
            Messenger.Default.Send(new NavigateBackMessage());
        }
    }
}
