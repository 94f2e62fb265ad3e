/*
 * Drives page navigation of the application's root frame in answer to messenger messages.
 * StartService registers the handlers, and ApplicationStartupMessage hooks the frame's Navigated
 * event, so that message must arrive once the root frame exists. A navigation request runs on the
 * UI thread; a non-null payload is stored in postNavigationState under a fresh Guid, which travels
 * in the target URI as the _state query parameter and is read back by the page through
 * GetPostNavigationData. Going back drops the current page's payload, while back with no history,
 * or from a page marked ExitApp, leads to shutdown, optionally after a confirmation dialog.
 */
namespace Microsoft.Xbox.Samples.Video.Services.Navigation
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using GalaSoft.MvvmLight.Messaging;
    using Microsoft.Xbox.Controls;
    using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
    using Microsoft.Xbox.Samples.Video.Common.Exceptions;
    using Microsoft.Xbox.Samples.Video.Common.Helpers;
    using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
    using Microsoft.Xbox.Samples.Video.Common.Resources;
    using Microsoft.Xbox.Samples.Video.Services.Legend;
    using Microsoft.Xbox.Samples.Video.Services.Messages;
    using Microsoft.Xbox.Samples.Video.Services.Sound;
    using Microsoft.Xbox.Samples.Video.Services.VuiApp;
    using System.Windows;
    using System.Windows.Navigation;

    public class NavigationService : IAppService, INavigationService
    {
        /// <summary>
        /// Query string key for the payload Guid; TrimUrlState also searches for this text when
        /// URIs are compared.
        /// </summary>
        private const string StateQueryStringParamName = "_state";

        /// <summary>
        /// Set when the post navigation data is read and used when navigating back to safely remove
        /// serialized nav state if one was used for the navigation.
        /// </summary>
        private Guid currentPageStateGuid;

        /// <summary>
        /// Payloads keyed by Guid; entries are added for each navigation that has data and are
        /// removed only in GoBack, for the Guid of the page being left.
        /// </summary>
        private Dictionary<Guid, object> postNavigationState = new Dictionary<Guid, object>();
        /// <summary>
        /// URI most recently requested or shown; Navigate skips a request equal to it, and
        /// OnNavigated refreshes it from the frame, so back navigations also update it.
        /// </summary>
        private Uri lastNavigation;

        [Inject]
        public ISoundService SoundService { get; set; }

        [Inject]
        public ILegendService LegendService { get; set; }

        [Inject]
        public IGlobalVuiAppService GlobalVuiAppService { get; set; }

        #region IAppService
        /// <summary>
        /// Starts the service and registers for event notifications.
        /// </summary>
        public void StartService()
        {
            // The true argument is MVVM Light's receiveDerivedMessagesToo, so subclasses of each
            // message type reach these handlers as well.
            this.MessengerInstance.Register<NavigateToMessage>(this, true, OnNavigateToMessage);
            this.MessengerInstance.Register<ApplicationStartupMessage>(this, true, OnApplicationStartupMessage);
            this.MessengerInstance.Register<NavigateBackMessage>(this, true, OnNavigateBackMessage);
            this.MessengerInstance.Register<ApplicationShutdownMessage>(this, true, OnApplicationShutdownMessage);
            this.MessengerInstance.Register<NavigateToErrorMessage>(this, true, OnNavigateToErrorMessage);
        }

        private void OnNavigateToMessage(NavigateToMessage msg)
        {
            
            // This needs to marshal to the UI thread just in case it is called from the background thread
            // and will eventually lead to navigation.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // RootVisual is null whenever Application.Current.RootVisual is not an
                // XboxApplicationFrame; the exception is raised on the UI thread inside the
                // dispatched call, not back to the sender.
                if (this.RootVisual == null)
                {
                    throw new NotSupportedException("Application Root Visual must be a View Box for Navigation Service to work");
                }

                Guid navigationGuid = Guid.NewGuid();
                if (msg.Data != null)
                {
                    // Redraws until the Guid is unused, so an existing payload is never
                    // overwritten by Add.
                    while (this.postNavigationState.ContainsKey(navigationGuid))
                    {
                        navigationGuid = Guid.NewGuid();
                    }

                    this.postNavigationState.Add(navigationGuid, msg.Data);
                }

                // Without data the requested URI is used unchanged and no _state parameter is
                // added.
                if (msg.Data == null)
                {
                    this.Navigate(msg.PageSourceUri);
                    return;
                }

                // Example: PageSourceUri "/Views/Page.xaml" with data becomes
                // "/Views/Page.xaml?_state=" followed by the Guid in its hyphenated form, and the
                // result is kept relative.
                var uri = new Uri(string.Format(CultureInfo.InvariantCulture, "{0}?{1}={2}", msg.PageSourceUri.OriginalString, StateQueryStringParamName, navigationGuid), UriKind.Relative);
                this.Navigate(uri);
            });
        }

        private void OnNavigated(object sender, NavigationEventArgs e)
        {
            // The as-cast gives null for pages that don't implement IRefAppNavigationItem; the
            // message is still sent with that null.
            var content = (RootVisual.Content as IRefAppNavigationItem);
            lastNavigation = RootVisual.CurrentSource;
            this.MessengerInstance.Send<NavigatedMessage>(new NavigatedMessage(content));
        }

        /// <summary>
        /// Called by the destination page with its own NavigationContext; a _state value that is
        /// not a Guid makes the Guid constructor throw, and a Guid whose payload was already
        /// removed makes the dictionary indexer throw.
        /// </summary>
        public object GetPostNavigationData(NavigationContext navigationContext)
        {
            if (navigationContext.QueryString.ContainsKey(StateQueryStringParamName))
            {
                // Remembered so GoBack can drop this payload when the user leaves the page.
                this.currentPageStateGuid = new Guid(navigationContext.QueryString[StateQueryStringParamName]);
                return this.postNavigationState[this.currentPageStateGuid];
            }

            // Guid.Empty tells GoBack there is no payload to remove for this page.
            this.currentPageStateGuid = Guid.Empty;
            return null;
        }


        private void OnNavigateBackMessage(NavigateBackMessage msg)
        {
            // With no frame history, back acts as exit and asks the user first.
            if (RootVisual.CanGoBack)
            {
                this.GoBack(msg.Steps);
            }
            else
            {
                this.PerformApplicationShutdown(true);
            }
        }

        /// <summary>
        /// Example: steps 2 calls RootVisual.GoBack twice; steps 0 or less goes back nowhere but
        /// still drops the payload and sends NavigatingMessage.
        /// </summary>
        private void GoBack(int steps = 1)
        {
            var content = (RootVisual.Content as IRefAppNavigationItem);
            if (content != null)
            {
                // A page's own back action takes precedence over frame history; in both of these
                // cases the payload is kept and the frame does not go back.
                if (content.BackActionValue == BackAction.ExitApp)
                {
                    this.PerformApplicationShutdown(true);
                    return;
                }
                else if (content.BackActionValue == BackAction.NavigateHome)
                {
                    // Goes through OnNavigateToMessage like any other request, so the landing page
                    // is pushed forward rather than reached by going back.
                    this.MessengerInstance.Send<NavigateToMessage>(new NavigateToMessage(Pages.LandingPage));
                    return;
                }
            }

            // The payload is dropped only now that the page is left; a page that stays, as when
            // the exit prompt is cancelled, can read it again.
            if (this.currentPageStateGuid != Guid.Empty && this.postNavigationState.ContainsKey(this.currentPageStateGuid))
            {
                this.postNavigationState.Remove(this.currentPageStateGuid);
            }

            // Sent before the frame moves, the same order Navigate uses.
            this.MessengerInstance.Send<NavigatingMessage>(new NavigatingMessage());
            for (int i = 0; i <= steps - 1; i++)
            {
                RootVisual.GoBack();
            }
        }

        /// <summary>
        /// Handles the request to shut down the application.
        /// </summary>
        /// <param name="shutdownMessage">The <see cref="ApplicationShutdownMessage"/> received.</param>
        private void OnApplicationShutdownMessage(ApplicationShutdownMessage shutdownMessage)
        {
            this.PerformApplicationShutdown(shutdownMessage.PromptUserOnExit);
        }

        /// <summary>
        /// With a prompt, button index 0 is Ok, so a result of 0 without cancellation calls this
        /// again without a prompt; any other outcome re-registers the voice and legend commands and
        /// keeps the app running.
        /// </summary>
        private void PerformApplicationShutdown(bool promptUserOnExit)
        {
            if (promptUserOnExit)
            {
                IoC.Get<IMessageBoxService>().ShowMessageBox(
                    Localize.AreYouSureYouWantToExitTwitchTitle,
                    Localize.AreYouSureYouWantToExitTwitchText,
                    new string[] { Localize.Ok, Localize.Cancel },
                    args =>
                    {
                        if (args.Cancelled == false && args.Result == 0)
                        {
                            this.PerformApplicationShutdown(false);
                        }
                        else
                        {
                            // Upon cancelling the dialog, re register for our vui commands again.
                            GlobalVuiAppService.ReRegisterCommands();

                            // Upon canceling dialog, re register this for our legend comamnds
                            LegendService.ReRegisterCommands();

                            // Turns the legend's back action on again, marshalled to the UI
                            // thread.
                            DispatcherHelper.BeginInvoke(() => IoC.Get<ILegendService>().IsNavigateBackEnabled = true);
                        }
                    });
            }
            else
            {
                // Without a prompt, shutdown runs on the UI thread and, when a sound service is
                // injected, only in the completion callback of the back sound, so the sound plays
                // before the exit.
                DispatcherHelper.BeginInvoke(() =>
                {
                if (this.SoundService != null)
                {
                        this.SoundService.PlayNavigateBackSound(() => Application.Current.Shutdown());
                }
                    else
                    {
                    Application.Current.Shutdown();
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// Read anew on every access; null when the root visual is not an XboxApplicationFrame.
        /// </summary>
        private XboxApplicationFrame RootVisual
        {
            get { return Application.Current.RootVisual as XboxApplicationFrame; }
        }
        /// <summary>
        /// Always MVVM Light's default messenger, the same instance the senders of these messages
        /// use.
        /// </summary>
        public IMessenger MessengerInstance
        {
            get { return Messenger.Default; }
        }

        #region IAppService
        /// <summary>
        /// Each Unregister mirrors a Register in StartService, with the same handler, so that
        /// handler is removed.
        /// </summary>
        public void StopService()
        {
            this.MessengerInstance.Unregister<NavigateToMessage>(this, OnNavigateToMessage);
            this.MessengerInstance.Unregister<ApplicationStartupMessage>(this, OnApplicationStartupMessage);
            this.MessengerInstance.Unregister<NavigateBackMessage>(this, OnNavigateBackMessage);
            this.MessengerInstance.Unregister<ApplicationShutdownMessage>(this, OnApplicationShutdownMessage);
            this.MessengerInstance.Unregister<NavigateToErrorMessage>(this, OnNavigateToErrorMessage);
        }
        #endregion

        private void OnApplicationStartupMessage(ApplicationStartupMessage msg)
        {
            // Requires RootVisual to be an XboxApplicationFrame when the startup message arrives,
            // otherwise the += throws NullReferenceException.
            this.RootVisual.Navigated += OnNavigated;
        }

        private void OnNavigateToErrorMessage(NavigateToErrorMessage msg)
        {
            // Calls the navigate-to handler directly rather than through the messenger; the error
            // data travels as a _state payload like any other.
            this.OnNavigateToMessage(new NavigateToMessage(Pages.ErrorPromptPage, msg.Data));
        }

        private void Navigate(Uri source)
        {
            // Example: lastNavigation "/Page.xaml?_state=a" and a request "/Page.xaml?_state=b"
            // trim to the same text, so the frame does not navigate.
            if (AreUrlsEqual(this.lastNavigation, source))
            {
                return;
            }

            this.lastNavigation = source;
            // Back is disabled and NavigatingMessage sent before the frame is asked to navigate.
            IoC.Get<ILegendService>().IsNavigateBackEnabled = false;
            this.MessengerInstance.Send<NavigatingMessage>(new NavigatingMessage());
            this.RootVisual.Navigate(source);
        }

        /// <summary>
        /// Compare two URLs, ignoring present "_state" query string.
        /// </summary>
        private bool AreUrlsEqual(Uri one, Uri two)
        {
            // A single null is compared as empty text, so it equals only a URI whose string form
            // is empty.
            if (one == null && two == null)
            {
                return true;
            }

            string left = this.TrimUrlState(one == null ? string.Empty : one.ToString());
            string right = this.TrimUrlState(two == null ? string.Empty : two.ToString());
            return left == right;
        }

        /// <summary>
        /// Remove the state query string if present from the given input
        /// </summary>
        private string TrimUrlState(string input)
        {
            if (input == null) { throw new ArgumentNullException("input"); }
            // Finds the first case-insensitive occurrence anywhere and cuts there, so
            // "/Page.xaml?_state=x" becomes "/Page.xaml?"; a match at index 0 leaves the input
            // unchanged.
            int index = input.IndexOf(StateQueryStringParamName, StringComparison.OrdinalIgnoreCase);
            if (index > 0)
            {
                return input.Substring(0, index);
            }

            return input;
        }
    }
}
