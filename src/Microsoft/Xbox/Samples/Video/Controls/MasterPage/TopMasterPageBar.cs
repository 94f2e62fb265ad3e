using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Xbox.Input;
using InputModality = Microsoft.Xbox.Input.InputModality;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Controls.GamePad;

namespace Microsoft.Xbox.Samples.Video.Controls.MasterPage
{
    /// <summary>
    /// Represents the top app navigation bar
    /// </summary>
    [TemplatePart(Name = "BackButton", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "HomeButton", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "SearchButton", Type = typeof(ButtonBase))]
    public class TopMasterPageBar : Control
    {
        /// <summary>
        /// Defines the <see cref="Title"/> property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(TopMasterPageBar), new PropertyMetadata(null));

        /// <summary>
        /// Defines the <see cref="Subtitle"/> property.
        /// </summary>
        public static readonly DependencyProperty SubtitleProperty =
            DependencyProperty.Register("Subtitle", typeof(string), typeof(TopMasterPageBar), new PropertyMetadata(null));

        /// <summary>
        /// Defines the <see cref="ButtonVisibility"/> property.
        /// </summary>
        public static readonly DependencyProperty ButtonVisibilityProperty =
            DependencyProperty.Register("ButtonVisibility", typeof(Visibility), typeof(TopMasterPageBar), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// These stay null if the template omits the matching part, and every use checks for that.
        /// </summary>
        private ButtonBase backButton;
        private ButtonBase homeButton;
        private ButtonBase searchButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="TopMasterPageBar"/> class.
        /// </summary>
        public TopMasterPageBar()
        {
            this.DefaultStyleKey = typeof(TopMasterPageBar);

            // We want to know when the control gets focus and pass it on
            // to the back button.
            this.GotFocus += TopMasterPageBar_GotFocus;

            // The modality subscription is made on Loaded and removed on Unloaded so the static
            // Kinect event does not keep an unloaded bar alive.
            this.Loaded += TopMasterPageBar_Loaded;
            this.Unloaded += TopMasterPageBar_Unloaded;
        }

        /// <summary>
        /// Fires when the back button is clicked.
        /// </summary>
        public event EventHandler<RoutedEventArgs> BackButtonClick;
        
        /// <summary>
        /// Fires when the home button is clicked.
        /// </summary>
        public event EventHandler<RoutedEventArgs> HomeButtonClick;

        /// <summary>
        /// Fires when the search button is clicked.
        /// </summary>
        public event EventHandler<RoutedEventArgs> SearchButtonClick;
        
        /// <summary>
        /// Gets or sets the button visibility.
        /// </summary>
        public Visibility ButtonVisibility
        {
            get { return (Visibility)GetValue(ButtonVisibilityProperty); }
            set { SetValue(ButtonVisibilityProperty, value); }
        }

        /// <summary>
        /// Builds the control's visual tree.
        /// </summary>
        public override void OnApplyTemplate()
        {
            this.backButton = this.GetTemplateChild("BackButton") as ButtonBase;
            if (this.backButton != null)
            {
                // Click handlers are attached each time the template is applied, so reapplying a
                // template to the same parts would raise the events more than once.
                this.backButton.Click += (s, args) => this.RaiseBackButtonClick(args);
                this.backButton.GotFocus += BackButtonGotFocus;
            }

            this.homeButton = this.GetTemplateChild("HomeButton") as ButtonBase;
            if (this.homeButton != null)
            {
                this.homeButton.Click += (s, args) => this.RaiseHomeButtonClick(args);
            }

            this.searchButton = this.GetTemplateChild("SearchButton") as ButtonBase;
            if (this.searchButton != null)
            {
                this.searchButton.Click += (s, args) => this.RaiseSearchButtonClick(args);
            }

            base.OnApplyTemplate();
        }

        private void TopMasterPageBar_Loaded(object sender, RoutedEventArgs e)
        {
            // UpdateVisibility runs right after subscribing so the buttons match the current
            // modality even if no change event has fired yet.
            Kinect.InputModalityChanged += Kinect_InputModalityChanged;
            UpdateVisibility();
        }

        void TopMasterPageBar_Unloaded(object sender, RoutedEventArgs e)
        {
            Kinect.InputModalityChanged -= Kinect_InputModalityChanged;
        }

        void Kinect_InputModalityChanged(object sender, InputModalityChangedEventArgs e)
        {
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            // Buttons show only for controller input; every other modality collapses them.
            if (Kinect.CurrentInputModality == InputModality.Controller)
            {
                this.ButtonVisibility = Visibility.Visible;
            }
            else
            {
                this.ButtonVisibility = Visibility.Collapsed;
            }
        }

        private void BackButtonGotFocus(object sender, RoutedEventArgs e)
        {
            // Outside controller mode the back button is collapsed, so a focus that lands on it is
            // sent on to the page's start element instead.
            if (Kinect.CurrentInputModality != InputModality.Controller)
            {
                var page = backButton.FindParentOfType<Page>();
                if (page != null)
                {
                    GamePadFocusManager.SetFocusOnStartFocus(page);
                }
            }
        }

        /// <summary>
        /// Sets focus on the proper element within control
        /// </summary>
        private void TopMasterPageBar_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only redirects when the bar itself holds focus; focus already on a child button is
            // left alone.
            if (backButton != null && FocusManager.GetFocusedElement() == this)
            {
                backButton.Focus();
            }
        }

        /// <summary>
        /// Raises the <see cref="BackButtonClick"/> event.
        /// </summary>
        private void RaiseBackButtonClick(RoutedEventArgs e)
        {
            // The handler is copied to a local first so an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            var handler = BackButtonClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="HomeButtonClick"/> event.
        /// </summary>
        private void RaiseHomeButtonClick(RoutedEventArgs e)
        {
            var handler = HomeButtonClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        
        /// <summary>
        /// Raises the <see cref="SearchButtonClick"/> event.
        /// </summary>
        private void RaiseSearchButtonClick(RoutedEventArgs e)
        {
            var handler = SearchButtonClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title
        {
            // An "as" cast is used, so a non-string value reads back as null.
            get { return this.GetValue(TitleProperty) as string; }
            set { this.SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the subtitle.
        /// </summary>
        public string Subtitle
        {
            get { return this.GetValue(SubtitleProperty) as string; }
            set { this.SetValue(SubtitleProperty, value); }
        }
    }
}
