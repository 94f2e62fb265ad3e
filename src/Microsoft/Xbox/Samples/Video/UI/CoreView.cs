using System.ComponentModel;
using System.Windows;
using System.Windows.Navigation;

using Microsoft.Xbox.Samples.Video.Services.Legend;
using Microsoft.Xbox.Controls;
using System.Windows.Media;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using TalvaNor.Services.Logging;
using Localization = Microsoft.Xbox.Samples.Video.Common.Resources.Localization;

namespace Microsoft.Xbox.Samples.Video.UI
{
    /// <summary>
    /// This base class provides a page with basic functionality.
    /// </summary>
    public class CoreView : XboxApplicationPage, IRefAppNavigationItem
    {
        /// <summary>
        /// Identifies the ViewModel DependencyProperty
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(CoreViewModel), typeof(CoreView), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the Data annotation
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(CoreView), new PropertyMetadata(null));

        /// <summary>
        /// Resolved on first use rather than in the constructor, so a page that never sends events
        /// never resolves the factory.
        /// </summary>
        protected IMixpanelEventFactory MixpanelEventFactory
        {
            get { return mixpanelEventFactory ?? (mixpanelEventFactory = IoC.Get<IMixpanelEventFactory>()); }
        }

        ILegendService legendService;
        readonly INavigationService navigationService;
        string currentPageCulture = string.Empty;
        IMixpanelEventFactory mixpanelEventFactory;

        /// <summary>
        /// Initializes a new instance of the View class.
        /// </summary>
        public CoreView()
        {
            // The designer has no container, so the services stay null there; the legend service
            // null check in OnNavigatedTo depends on this.
            if (!DesignerProperties.IsInDesignTool)
            {
                // Cached pages keep their view model and culture stamp, which is why culture is
                // checked again on each navigation and focus.
                this.NavigationCacheMode = System.Windows.Navigation.NavigationCacheMode.Enabled;

                this.legendService = IoC.Get<ILegendService>();
                this.navigationService = IoC.Get<INavigationService>();
            }

            this.Loaded += this.CoreView_Loaded;
            this.GotFocus += CoreView_GotFocus;
            // Records the culture the XAML was built in, so a refresh happens only after the
            // culture has changed.
            this.currentPageCulture = Localization.CurrentCulture;
        }

        void Localization_CultureChanged(object sender, CultureChangedEventArgs e)
        {
            if (this.currentPageCulture != Localization.CurrentCulture)
            {
                this.UpdateLocalizedStrings(this);
            }
        }

        void UpdateLocalizedStrings(DependencyObject control)
        {
            // Stored on every recursive call, so the stamp is already current before the tree walk
            // finishes.
            this.currentPageCulture = Localization.CurrentCulture;
            Localization.RefreshLocalizedText(control);

            // Walks the whole visual tree depth first, refreshing each element; cost grows with
            // the number of elements.
            int numOfChildren = VisualTreeHelper.GetChildrenCount(control);
            for (int i = 0; i < numOfChildren; i++)
            {
                DependencyObject childControl = VisualTreeHelper.GetChild(control, i);
                UpdateLocalizedStrings(childControl);
            }
        }

        void CoreView_GotFocus(object sender, RoutedEventArgs e)
        {
            // Covers a culture change that arrives while the page is not subscribed, such as while
            // it sits cached in the back stack.
            if (this.currentPageCulture != Localization.CurrentCulture)
            {
                this.UpdateLocalizedStrings(this);
            }
        }

        private void CoreView_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.IsInDesignTool)
            {
                this.DataContext = this.ViewModel;
            }
            else
            {
                this.SetViewModel();
            }
        }

        /// <summary>
        /// Gets or sets the view model for this view
        /// </summary>
        public CoreViewModel ViewModel
        {
            get
            {
                return (CoreViewModel)this.GetValue(ViewModelProperty);
            }
            set
            {
                this.SetValue(ViewModelProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets data passed from a previous page
        /// </summary>
        public object Data
        {
            get
            {
                return this.GetValue(DataProperty);
            }

            set
            {
                this.SetValue(DataProperty, value);
            }
        }

        void SetViewModel()
        {
            // With no view model the page keeps whatever DataContext it inherited.
            if (this.ViewModel != null)
            {
                // Navigation data takes priority over Tag; Tag serves as a fallback for data set
                // in XAML.
                if (this.Data != null)
                {
                    this.ViewModel.Data = this.Data;
                }
                else
                {
                    this.ViewModel.Data = this.Tag;
                }

                // Data is assigned before DataContext, so bindings first see a view model that has
                // already run OnDataSet.
                this.SetDataContext();
            }
        }

        /// <summary>
        /// Apply the view model to the page, this needs to be performed as the last 
        /// process in the page navigation.
        /// </summary>
        protected virtual void SetDataContext()
        {
            this.DataContext = this.ViewModel;
        }

        /// <summary>
        /// On Navigated To Event
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (DesignerProperties.IsInDesignTool)
            {
                return;
            }

            // update the localized strings
            if (this.currentPageCulture != Localization.CurrentCulture)
            {
                this.UpdateLocalizedStrings(this);
            }
            
            // Added on every navigation to the page and removed in OnNavigatedFrom; the two must
            // stay paired or handlers pile up.
            Microsoft.Xbox.Controls.Localization.CultureChanged += Localization_CultureChanged;

            // Post-navigation data replaces Data only when present; otherwise the earlier value is
            // kept, and a restored page keeps its last data.
            var data = IoC.Get<INavigationService>().GetPostNavigationData(NavigationContext);
            if (data != null)
            {
                // This only stores the value. The view model receives it in SetViewModel on
                // Loaded.
                Data = data;
            }

            // A page without a view model is allowed, as in LegendType and BackActionValue.
            if (this.ViewModel != null)
            {
                this.ViewModel.OnNavigatedTo();
            }

            if (this.legendService != null)
            {
                this.legendService.IsNavigateBackEnabled = true;
            }

            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// On Navigated From Event
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            Microsoft.Xbox.Controls.Localization.CultureChanged -= Localization_CultureChanged;

            if (this.ViewModel != null)
            {
                this.ViewModel.OnNavigatedFrom();
            }

            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Used to set the legend type.  Changing this value will show/hide buttons based on the
        /// type.
        /// </summary>
        public NavigationItemType LegendType
        {
            get
            {
                return this.ViewModel == null ? NavigationItemType.Default : this.ViewModel.LegendType;
            }
        }

        /// <summary>
        /// Gets or sets the global property state needs for BackAction
        /// </summary>
        public BackAction BackActionValue
        {
            get
            {
                return this.ViewModel == null ? BackAction.NavigateBack : this.ViewModel.BackActionValue;
            }
        }
    }
}
