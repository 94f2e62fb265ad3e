/*
 * Shows a progress indicator in place of its content until the bound CoreViewModel reports its
 * data loaded. Setting the ViewModel property unhooks the previous view model and picks the
 * progress or content state from HasLoaded. It then listens to the new view model: a change of its
 * Data property switches back to progress, and OnDataLoaded switches to content. Both state
 * switches are queued on the dispatcher. Entering progress also starts a timer that reveals the
 * content after Settings.ProgressSpinnerTimeout if the spinner is still showing.
 */
using System;
using System.ComponentModel;
using Microsoft.Xbox.Samples.Video.UI;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using System.Windows.Threading;

namespace TalvaNor.UI.Controls
{
    public class ProgressView : ContentControl
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(CoreViewModel), typeof(ProgressView), new PropertyMetadata(OnViewModelPropertyChanged));

        /// <summary>
        /// Timer from the latest GoToProgressVisibilityState call; Unloaded stops it if it is still
        /// running.
        /// </summary>
        private DispatcherTimer autoDropTimer;

        public ProgressView()
        {
            DefaultStyleKey = typeof(ProgressView);
            Unloaded += ProgressViewUnloaded;
            IsTabStop = false;
        }

        protected void ProgressViewUnloaded(object sender, RoutedEventArgs e)
        {
            if (autoDropTimer != null && autoDropTimer.IsEnabled)
            {
                autoDropTimer.Stop();
            }
        }

        public CoreViewModel ViewModel
        {
            get { return (CoreViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Template parts are looked up by name on each access, so the control template must
        /// contain elements named ContentContainer and ProgressBar of these types.
        /// </summary>
        private ContentPresenter ContentContainer
        {
            get { return (ContentPresenter)GetTemplateChild("ContentContainer"); }
        }

        private UIElement ProgressBar
        {
            get { return (UIElement)GetTemplateChild("ProgressBar"); }
        }

        public void GoToContentVisibilityState()
        {
            DispatcherHelper.BeginInvoke(() =>
            {
                ProgressBar.Visibility = Visibility.Collapsed;
                ContentContainer.Opacity = 1d;
                ContentContainer.IsHitTestVisible = true;
            });
        }

        /// <summary>
        /// While loading, the content stays in the layout but is fully transparent and ignores
        /// input. In design mode nothing changes, so the designer shows the content.
        /// </summary>
        public void GoToProgressVisibilityState()
        {
            DispatcherHelper.BeginInvoke(() =>
            {
                if (DesignModeHelper.IsDesignMode())
                {
                    return;
                }

                ProgressBar.Visibility = Visibility.Visible;
                ContentContainer.Opacity = 0d;
                ContentContainer.IsHitTestVisible = false;

                // Drop the spinner if loading takes too long.
                autoDropTimer = DispatcherTimerHelper.On(Settings.ProgressSpinnerTimeout, () =>
                {
                    if (ProgressBar.Visibility == Visibility.Visible)
                    {
                        GoToContentVisibilityState();
                    }
                });
            });
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (DesignerProperties.IsInDesignTool)
            {
                GoToContentVisibilityState();
            }
        }

        public void OnViewModelUpdated(CoreViewModel newViewModel, CoreViewModel oldViewModel)
        {
            if (oldViewModel != null)
            {
                oldViewModel.PropertyChanged -= ViewModelPropertyChanged;
                oldViewModel.OnDataLoaded -= ViewModel_OnDataLoaded;
            }

            if (newViewModel != null)
            {
                if (newViewModel.HasLoaded)
                {
                    GoToContentVisibilityState();
                }
                else
                {
                    GoToProgressVisibilityState();
                }

                // Removing each handler before adding it keeps a single subscription even when the
                // same view model is assigned again.
                newViewModel.PropertyChanged -= ViewModelPropertyChanged;
                newViewModel.PropertyChanged += ViewModelPropertyChanged;
                newViewModel.OnDataLoaded -= ViewModel_OnDataLoaded;
                newViewModel.OnDataLoaded += ViewModel_OnDataLoaded;
            }
        }

        private static void OnViewModelPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var view = o as ProgressView;
            if (view != null && !DesignerProperties.IsInDesignTool)
            {
                view.OnViewModelUpdated(e.NewValue as CoreViewModel, e.OldValue as CoreViewModel);
            }
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = sender as CoreViewModel;
            // Only a change to Data brings the spinner back; other property changes are ignored.
            if (viewModel != null && e.PropertyName == "Data")
            {
                GoToProgressVisibilityState();
            }
        }

        private void ViewModel_OnDataLoaded(object sender, EventArgs e)
        {
            GoToContentVisibilityState();
        }
    }

    /// <summary>
    /// Reports design mode in three cases: there is no running application, the application object
    /// is exactly the base Application type rather than a derived class, or the designer flag is
    /// set.
    /// </summary>
    public static class DesignModeHelper
    {
        public static bool IsDesignMode()
        {
            return
                Application.Current == null ||
                Application.Current.GetType() == typeof(Application) ||
                DesignerProperties.IsInDesignTool;
        }
    }
}
