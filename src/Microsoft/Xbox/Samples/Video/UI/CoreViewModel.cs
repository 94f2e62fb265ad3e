using System;
using System.Windows;
using System.Windows.Threading;

using Microsoft.Xbox.Samples.Video.Common.Exceptions;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.DeepLinking;

namespace Microsoft.Xbox.Samples.Video.UI
{
    /// <summary>
    /// This base class provides a view model with basic functionality.
    /// </summary>
    public class CoreViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Delay before the progress bar appears, so loads shorter than half a second never flash
        /// it.
        /// </summary>
        private const double progressBarInterval = 500;
        /// <summary>
        /// Delay before the stuck message appears; counted from the same start as the progress bar,
        /// so it shows 4.5 seconds after the bar.
        /// </summary>
        private const double stuckInterval = 5000;

        /// <summary>
        /// Starts with an empty handler so the event is never null, which makes the null check in
        /// RaiseOnDataLoadedEvent always pass.
        /// </summary>
        public event EventHandler OnDataLoaded = (d, e) => { };
        bool hasLoaded;
		/// <summary>
		/// Starts true so a page reads as loading before OnNavigatedTo runs; the timers only start
		/// once the IsLoading setter is called.
		/// </summary>
		bool isLoading = true;
		Uri backgroundImage;
        string currentVisualStateName;
        object data;
        DispatcherTimer progressBarTimer;
        DispatcherTimer stuckTimer;
        Visibility isLoadingVisibility = Visibility.Collapsed;
        Visibility isStuckVisibility = Visibility.Collapsed;

        /// <summary>
        /// Handle the data loaded event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void OnDataLoadedEventHandler(object sender, EventArgs e)
        {
            // Runs on the UI thread, because RaiseOnDataLoadedEvent queues the handlers through
            // the dispatcher.
            HasLoaded = true;
        }

        /// <summary>
        /// Gets or sets a value determining whether this view model has been loaded
        /// </summary>
        public bool HasLoaded
        {
            get
            {
                return this.hasLoaded;
            }

            set
            {
                this.hasLoaded = value;
                this.RaisePropertyChanged("HasLoaded");
            }
        }
		
		/// <summary>
        /// Gets or sets the page's background image.
        /// </summary>
        public virtual Uri BackgroundImage
        {
            get
            {
                // A null field falls back to the default background, so setting null restores the
                // default instead of leaving the page with no image.
                return this.backgroundImage ?? Common.Settings.Images.Background.Default;
            }
            set
            {
                this.backgroundImage = value;
                this.RaisePropertyChanged("BackgroundImage");
            }
        }

        /// <summary>
        /// Gets or sets the VUI service
        /// </summary>
        [Inject]
        public IVuiViewService VuiViewService { get; set; }

        /// <summary>
        /// Gets or sets the service that handles deep linking app launches
        /// </summary>
        [Inject]
        public IDeepLinkLaunchService DeepLinkLaunchService { get; set; }

        /// <summary>
        /// Invokes the OnDataLoaded event
        /// </summary>
        public void RaiseOnDataLoadedEvent()
        {
            // Copies the delegate before queueing so the queued call uses the handler list as it
            // was at raise time.
            EventHandler handler = this.OnDataLoaded;
            if (handler != null)
            {
                // Queued rather than called directly, so listeners run on the UI thread after the
                // current work finishes, even when a service callback raises it.
                this.BeginInvoke(() =>
                {
                    handler(this, null);
                });
            }
        }

        public CoreViewModel()
        {
            // All view models share the default messenger, so messages sent by one page reach
            // registrations made by any other.
            this.MessengerInstance = Messenger.Default;
            // Subscribed in the constructor, so every raise of OnDataLoaded marks the model loaded
            // before or alongside any external listener.
            OnDataLoaded += OnDataLoadedEventHandler;
        }

        /// <summary>
        /// Gets or sets a name which represents the current visual state
        /// </summary>
        public string CurrentVisualStateName
        {
            get
            {
                return this.currentVisualStateName;
            }

            set
            {
                // Both the field and the notification are deferred to the end of the UI queue, so
                // the getter still returns the old state until the queued action runs. Several
                // sets in a row apply in order, and the last one wins.
                this.BeginInvokeAtEndOfQueue(() =>
                {
                    this.currentVisualStateName = value;
                    this.RaisePropertyChanged("CurrentVisualStateName");
                });
            }
        }

        /// <summary>
        /// Gets or sets a data that needs to be passed to the view model page
        /// to properly load and display the VM.
        /// </summary>
        public object Data
        {
            get
            {
                return this.data;
            }

            set
            {
                this.data = value;
                // New data resets the loaded flag before the subclass hook runs, so OnDataSet
                // always sees HasLoaded as false.
                this.HasLoaded = false;
                this.RaisePropertyChanged("Data");

                // Called on every set, including a set to the same value, so overrides must
                // tolerate repeated calls.
                OnDataSet();
            }
        }

		/// <summary>
		/// Hook for subclasses; runs synchronously inside the Data setter, after the
		/// property-changed notification has been queued.
		/// </summary>
		public virtual void OnDataSet()
		{
		}

        /// <summary>
        /// Invoke an action on the UI thread
        /// </summary>
        /// <param name="actionToInvoke">Action to invoke on the UI thread</param>
        public void BeginInvoke(Action actionToInvoke)
        {
            DispatcherHelper.BeginInvoke(actionToInvoke);
        }

        /// <summary>
        /// Invoke an action on the UI thread at the end of the queue
        /// </summary>
        /// <param name="actionToInvoke">Action to invoke on the UI thread</param>
        public void BeginInvokeAtEndOfQueue(Action actionToInvoke)
        {
            DispatcherHelper.BeginInvokeAtEndOfUiQueue(actionToInvoke);
        }

        /// <summary>
        /// Gets the current global property state needs for the BackAction
        /// </summary>
        public virtual BackAction BackActionValue
        {
            get
            {
                //BackAction is on/off (meaning the Back label on the legend changes and
                // the 'B' button stops acting as navigate back.
                if (this.DeepLinkLaunchService.IsApplicationLaunchedDeepLinked)
                {
                    return BackAction.NavigateHome;
                }
                else
                {
                    return BackAction.NavigateBack;
                }
            }
        }

        /// <summary>
        /// Gets the current global property state needs for the legend type
        /// </summary>
        public virtual NavigationItemType LegendType
        {
            get
            {
                return NavigationItemType.Default;
            }
        }

        /// <summary>
        /// Gets or sets the custom VUI commands for current view.
        ///     Note subclasses should set this value for custom VUI commands.
        /// </summary>
        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, System.Windows.Input.ICommand>> ViewCustomVuiCommands { get; protected set; }

        /// <summary>
        /// Occurs when the view model has been loaded, or restored from cache.
        /// </summary>
        public virtual void OnNavigatedTo()
        {
            // Each navigation restarts both grey-out timers, including when a cached page is
            // restored.
            this.IsLoading = true;

            // Registered on every visit and removed in OnNavigatedFrom, so the commands belong
            // only to the visible page. A null list is passed straight through.
            this.VuiViewService.AddAllCustomVuiCommands(ViewCustomVuiCommands);
        }

        /// <summary>
        /// Occurs when the view model is navigated from.
        /// </summary>
        public virtual void OnNavigatedFrom()
        {
            // remove all custom commands
            this.VuiViewService.RemoveAllCustomVuiCommands();

            // Clearing IsLoading stops both timers and hides the bar and stuck message, so a timer
            // cannot fire on a page that has been left.
            this.IsLoading = false;
        }

        /// <summary>
        /// Gets or sets a value determining whether the current view model page is still loading across the application.
        /// </summary>
		public bool IsLoading
		{
			get
			{
				return this.isLoading;
			}

			set
			{
                this.isLoading = value;
                // Both indicators are hidden on every set, including true to true, so setting
                // IsLoading again hides a visible bar and restarts the delay.
                this.IsLoadingVisibility = Visibility.Collapsed;
                this.IsStuckVisibility = Visibility.Collapsed;

                if (isLoading)
                {
                    StartTimers();
                }
                else
                {
                    StopTimers();
                }

                // Raised last, after the visibilities and timers are updated; it is still queued
                // to the dispatcher like every notification here.
                this.RaisePropertyChanged("IsLoading");
			}
		}

        /// <summary>
        /// Start the timers that currently manage grey-out handling.  The progress bar timer will
        /// start showing the progress bar if the view is loading for more than 500ms.  The stuck
        /// timer will show the stuck message there if the view is still loading for more than 5s,
        /// and should only be restarted when the view starts loading.
        /// </summary>
        void StartTimers()
        {
            this.StartProgressBarTimer();
            this.StartStuckTimer();
        }


        /// <summary>
        /// Stop the timers that control grey-out handling.
        /// </summary>
        void StopTimers()
        {
            this.StopProgressBarTimer();
            this.StopStuckTimer();
        }


        /// <summary>
        /// Start the timer that activates stuck message visibility unless/until the view is loaded
        /// or unless we start over for some reason.
        /// </summary>
        void StartStuckTimer()
        {
            // Timers are created once and reused; Stop before Start resets the countdown to its
            // full interval instead of continuing from the previous start.
            if (stuckTimer == null)
            {
                stuckTimer = new DispatcherTimer();
                stuckTimer.Interval = TimeSpan.FromMilliseconds(stuckInterval);
                stuckTimer.Tick += StuckTimerTick;
            }
            else
            {
                stuckTimer.Stop();
            }
            stuckTimer.Start();
        }


        /// <summary>
        /// Start the timer that activates the progress bar if the view is loading for more than 500ms.
        /// </summary>
        void StartProgressBarTimer()
        {
            if (this.progressBarTimer == null)
            {
                this.progressBarTimer = new DispatcherTimer();
                this.progressBarTimer.Interval = TimeSpan.FromMilliseconds(progressBarInterval);
                this.progressBarTimer.Tick += ProgressBarTimerTick;
            }
            else
            {
                this.progressBarTimer.Stop();
            }
            // A DispatcherTimer ticks on the UI thread, so the tick handlers can change bound
            // properties directly.
            this.progressBarTimer.Start();
        }


        /// <summary>
        /// Stop the progress bar timer if it's still going.
        /// </summary>
        void StopProgressBarTimer()
        {
            // The timer is still null if IsLoading was set to false before any loading started.
            if (this.progressBarTimer != null)
            {
                this.progressBarTimer.Stop();
            }
        }


        /// <summary>
        /// Stop the stuck timer if it's still going.
        /// </summary>
        void StopStuckTimer()
        {
            if (this.stuckTimer != null)
            {
                this.stuckTimer.Stop();
            }
        }
        

        /// <summary>
        /// Handle the progress bar timer.  Show the progress bar.
        /// </summary>
        void ProgressBarTimerTick(object sender, EventArgs e)
        {
            // Only do this once per page load
            StopProgressBarTimer();

            // Stays visible until IsLoading is set again; the tick handler never hides it.
            IsLoadingVisibility = Visibility.Visible;
        }


        /// <summary>
        /// Handle the stuck timer.  Show the stuck message.
        /// </summary>
        void StuckTimerTick(object sender, EventArgs e)
        {
            // Only do this once per page load.
            StopStuckTimer();

            IsStuckVisibility = Visibility.Visible;
        }


        /// <summary>
        /// Determines whether the progress bar is displayed. This is different from 
        /// IsLoading in that the progress bar is hidden until the page has been loading for longer than
        /// a prescribed amount.
        /// </summary>
        public Visibility IsLoadingVisibility
        {
            get
            {
                return this.isLoadingVisibility;
            }

            set
            {
                this.isLoadingVisibility = value;
                this.RaisePropertyChanged("IsLoadingVisibility");
            }
        }


        /// <summary>
        /// Determines whether the stuck message is visible.  We assume a page is stuck
        /// if it gets further into the page lifespan than the prescribed stuck interval.
        /// </summary>
        public Visibility IsStuckVisibility
        {
            get
            {
                return this.isStuckVisibility;
            }

            set
            {
                this.isStuckVisibility = value;
                this.RaisePropertyChanged("IsStuckVisibility");
            }
        }
        

        /// <summary>
        /// Raises the PropertyChangedEvent on the UI thread
        /// </summary>
        /// <param name="propertyName">Name of thet property to raise the property changed event on</param>
        public override void RaisePropertyChanged(string propertyName)
        {
            // Every notification goes through the dispatcher, even from the UI thread, so bindings
            // update after the current call returns and never in the middle of a setter.
            this.BeginInvoke(() =>
            {
                base.RaisePropertyChanged(propertyName);
            });
        }

        /// <summary>
        /// Lets the user know that the server could not handle a request
        /// </summary>
        /// <param name="exception">exception that happens in a WebRequest</param>
        protected void OnWebException(Exception exception)
        {
            // let the user know the server cannot handle the request
            this.MessengerInstance.Send<NavigateToErrorMessage>(new NavigateToErrorMessage(
                // set the help text
                new ErrorData()
                {
                    // title
                    Title = Localize.ErrorPromptServerErrorTitle,

                    // message
                    Message = Localize.ErrorPromptServerErrorMessage,

                    ErrorOptionsProvided = ErrorOptions.RetryHomeOrExitButton
                }));
        }
    }
}
