using System;
using System.Windows;
using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI
{
    /// <summary>
    /// Ensures that the assigned initial focus element receives focus.
    /// </summary>
    public abstract class FocusableView : CoreView
    {
        protected FocusableView()
        {
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            TrySetInitialFocus();
        }

        /// <summary>
        /// Subscribing before checking HasLoaded closes the gap where data finishes loading between
        /// the check and the subscription; if it has already loaded, the handler is removed again
        /// and focus is set directly.
        /// </summary>
        private void TrySetInitialFocus()
        {
            // Could be because XAML DataContext binding assignment begins after UI assignment.
            // Also we may focus before the data is ready OR after, as the UI might not show without data readiness.
            ViewModelToMonitor.OnDataLoaded += ViewModelOnOnDataLoaded;
            if (!ViewModelToMonitor.HasLoaded)
                return;

            ViewModelToMonitor.OnDataLoaded -= ViewModelOnOnDataLoaded;
            FocusInitialElement();
        }

        /// <summary>
        /// Runs at most once per subscription because it unsubscribes itself before focusing.
        /// </summary>
        private void ViewModelOnOnDataLoaded(object sender, EventArgs eventArgs)
        {
            ((CoreViewModel) sender).OnDataLoaded -= ViewModelOnOnDataLoaded;
            FocusInitialElement();
        }

        /// <summary>
        /// Views override this when the view model that owns the data is not this view's own.
        /// </summary>
        protected virtual CoreViewModel ViewModelToMonitor
        {
            get { return ViewModel; }
        }

        protected abstract void FocusInitialElement();
    }
}
