/*
 * A templated content control that frames page content under a top bar from its template. Clicks
 * on the bar's back, home and search buttons are re-raised as this control's own events with a
 * fresh HandleableEventArgs. If no handler sets Handled, back and home fall back to messenger
 * navigation, while search has no fallback. When the control itself takes focus, gamepad focus
 * moves to the template's content part. The remaining dependency properties only store button
 * labels, titles and top-bar visibility, with no change callbacks.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xbox.Samples.Video.Controls.GamePad;
using Microsoft.Xbox.Samples.Video.Services.Messages;

namespace Microsoft.Xbox.Samples.Video.Controls.MasterPage
{
    //*****************
    // TEMPLATE NAMES *
    //*****************
    [TemplatePart(Name = "TopMasterPageBar", Type = typeof(TopMasterPageBar))]
    public class MasterPage : ContentControl
    {
        /// <summary>
        /// Template part named MasterPageContent; stays null if the template lacks it, which turns
        /// the focus redirect off.
        /// </summary>
        private FrameworkElement masterPageContent;
        private TopMasterPageBar topMasterPageBar;

        public MasterPage()
        {
            // Makes the control take its default style, and so its template, from the theme entry
            // keyed by MasterPage.
            this.DefaultStyleKey = typeof(MasterPage);
            this.GotFocus += this.MasterPage_GotFocus;
        }

        private void MasterPage_GotFocus(object sender, RoutedEventArgs e)
        {
            // GotFocus is a routed event that also arrives when a child gains focus; the
            // focused-element check limits the redirect to focus landing on the control itself.
            if (this.masterPageContent != null && FocusManager.GetFocusedElement() == this)
            {
                GamePadFocusManager.FocusOn(this.masterPageContent);
            }
        }

        //CONVENIENCE PROPERTIES
        public String AButtonText
        {
            get { return GetValue(AButtonTextProperty) as String; }
            set { SetValue(AButtonTextProperty, value); }
        }
        public String BButtonText
        {
            get { return GetValue(BButtonTextProperty) as String; }
            set { SetValue(BButtonTextProperty, value); }
        }
        public String YButtonText
        {
            get { return GetValue(YButtonTextProperty) as String; }
            set { SetValue(YButtonTextProperty, value); }
        }
        public String XButtonText
        {
            get { return GetValue(XButtonTextProperty) as String; }
            set { SetValue(XButtonTextProperty, value); }
        }

        /// <summary>
        /// Registered with a null default and no change callback, so setting a label runs no code
        /// in this class.
        /// </summary>
        public static readonly DependencyProperty AButtonTextProperty = DependencyProperty.Register("AButtonText", typeof(String), typeof(MasterPage), new PropertyMetadata(null));
        public static readonly DependencyProperty BButtonTextProperty = DependencyProperty.Register("BButtonText", typeof(String), typeof(MasterPage), new PropertyMetadata(null));
        public static readonly DependencyProperty YButtonTextProperty = DependencyProperty.Register("YButtonText", typeof(String), typeof(MasterPage), new PropertyMetadata(null));
        public static readonly DependencyProperty XButtonTextProperty = DependencyProperty.Register("XButtonText", typeof(String), typeof(MasterPage), new PropertyMetadata(null));


        /// <summary>
        /// Title and Subtitle likewise only store a string, with no callback.
        /// </summary>
        public String Title
        {
            get { return GetValue(TitleProperty) as String; }
            set { SetValue(TitleProperty, value); }
        }

        public String Subtitle
        {
            get { return GetValue(SubtitleProperty) as String; }
            set { SetValue(SubtitleProperty, value); }
        }
        // Using a DependencyProperty as the backing store for Title.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(String), typeof(MasterPage), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for Subtitle.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SubtitleProperty =
            DependencyProperty.Register("Subtitle", typeof(String), typeof(MasterPage), new PropertyMetadata(null));

        /// <summary>
        /// Parts are looked up by name; a part that is missing or of another type leaves its field
        /// null, and for the bar no click handlers are attached.
        /// </summary>
        public override void OnApplyTemplate()
        {
            this.topMasterPageBar = GetTemplateChild("TopMasterPageBar") as TopMasterPageBar;

            // Subscribe to events on the TopMasterPageBar
            if (this.topMasterPageBar != null)
            {
                this.topMasterPageBar.BackButtonClick += this.TopMasterPageBar_BackButtonClick;
                this.topMasterPageBar.HomeButtonClick += this.TopMasterPageBar_HomeButtonClick;
                this.topMasterPageBar.SearchButtonClick += this.TopMasterPageBar_SearchButtonClick;
            }

            this.masterPageContent = GetTemplateChild("MasterPageContent") as FrameworkElement;

            base.OnApplyTemplate();
        }

        private void TopMasterPageBar_BackButtonClick(object sender, RoutedEventArgs e)
        {
            // A new args object per click, so Handled starts false each time.
            var args = new HandleableEventArgs();
            // Handlers run synchronously, so by the next check Handled shows whether any of them
            // took the click.
            this.RaiseBackButtonClick(args);

            // Default behavior if nothing handled back button click
            if (args.Handled == false)
            {
                Messenger.Default.Send(new NavigateBackMessage());
            }
        }

        public event EventHandler<HandleableEventArgs> BackButtonClick;

        private void RaiseBackButtonClick(HandleableEventArgs e)
        {
            // Copies the delegate first so a handler removed on another thread between the null
            // check and the call cannot cause a null call; the other two raise methods do the
            // same.
            var temp = this.BackButtonClick;

            if (temp != null)
            {
                temp(this, e);
            }
        }

        private void TopMasterPageBar_SearchButtonClick(object sender, RoutedEventArgs e)
        {
            // Unlike back and home, search has no default action, so Handled is not checked.
            var args = new HandleableEventArgs();
            this.RaiseSearchButtonClick(args);
        }

        public event EventHandler<HandleableEventArgs> SearchButtonClick;

        private void RaiseSearchButtonClick(HandleableEventArgs e)
        {
            var temp = this.SearchButtonClick;

            if (temp != null)
            {
                temp(this, e);
            }
        }

        private void TopMasterPageBar_HomeButtonClick(object sender, RoutedEventArgs e)
        {
            var args = new HandleableEventArgs();
            this.RaiseHomeButtonClick(args);

            // Default behavior if nothing handled Home button click
            if (args.Handled == false)
            {
                // With no handler taking the click, home navigates to the landing page through the
                // messenger.
                Messenger.Default.Send(new NavigateToMessage(Pages.LandingPage));
            }
        }

        public event EventHandler<HandleableEventArgs> HomeButtonClick;
        private void RaiseHomeButtonClick(HandleableEventArgs e)
        {
            var temp = this.HomeButtonClick;

            if (temp != null)
            {
                temp(this, e);
            }
        }

        //TopBar Visibility (For the In-App Browser, we want to hide the top bar)
        public Visibility TopBarVisibility
        {
            // Defaults to Visible and has no callback; nothing in this class reads it.
            get { return (Visibility)GetValue(TopBarVisibilityProperty); }
            set { SetValue(TopBarVisibilityProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TopBarVisibility.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TopBarVisibilityProperty =
            DependencyProperty.Register("TopBarVisibility", typeof(Visibility), typeof(MasterPage), new PropertyMetadata(Visibility.Visible));



        /// <summary>
        /// Same pattern as TopBarVisibility: defaults to Visible, with no callback.
        /// </summary>
        public Visibility TopBarButtonVisibility
        {
            get { return (Visibility)GetValue(TopBarButtonVisibilityProperty); }
            set { SetValue(TopBarButtonVisibilityProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TopBarButtonVisibility.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TopBarButtonVisibilityProperty =
            DependencyProperty.Register("TopBarButtonVisibility", typeof(Visibility), typeof(MasterPage), new PropertyMetadata(Visibility.Visible));
    }
}
