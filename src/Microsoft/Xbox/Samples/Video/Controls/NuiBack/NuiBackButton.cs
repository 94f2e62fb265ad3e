/*
 * Shows a back/exit button only while the input modality is Controller and reports clicks as a
 * command or a navigate-back message. Loaded, Unloaded and each Kinect modality change call
 * UpdateVisibility, which toggles ButtonVisibility and, on leaving Controller mode, may move focus
 * to the page's start element. OnApplyTemplate wires the template's exit button, and focus given
 * to the control itself is passed on to that button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Input;
using InputModality = Microsoft.Xbox.Input.InputModality;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Controls.GamePad;
using Microsoft.Xbox.Samples.Video.Services.Messages;

namespace Microsoft.Xbox.Samples.Video.Controls.NuiBack
{
    [TemplatePart(Name = "ExitButton", Type = typeof(ButtonBase))]
    public class NuiBackButton : Control
    {
        public static readonly DependencyProperty ButtonVisibilityProperty = 
            DependencyProperty.Register("ButtonVisibility", typeof(Visibility), typeof(NuiBackButton), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty OnClickCommandProperty =
            DependencyProperty.Register("OnClickCommand", typeof(ICommand), typeof(NuiBackButton), new PropertyMetadata(null));

        /// <summary>
        /// Holds the element that had focus when Controller mode was last seen. UpdateVisibility
        /// later compares it with the current focus to decide whether to reset page focus.
        /// </summary>
        private Control _prevFocus;
        private Button exitButton;

        public NuiBackButton()
        {
            this.Loaded += NuiBackButton_Loaded;
            this.Unloaded += NuiBackButton_Unloaded;
            // Focus landing on the control itself is redirected to the exit button. Focus already
            // inside the template is left alone.
            this.GotFocus += NuiBackButton_GotFocus;
            DefaultStyleKey = typeof(NuiBackButton);
        }

        void NuiBackButton_GotFocus(object sender, RoutedEventArgs e)
        {
            if (exitButton != null && FocusManager.GetFocusedElement() == this)
            {
                exitButton.Focus();
            }
        }

        void NuiBackButton_Unloaded(object sender, RoutedEventArgs e)
        {
            Kinect.InputModalityChanged -= Kinect_InputModalityChanged;
        }

        /// <summary>
        /// The handler added here is removed in Unloaded, so a control outside the visual tree
        /// stops reacting to modality changes.
        /// </summary>
        void NuiBackButton_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateVisibility();
            Kinect.InputModalityChanged += Kinect_InputModalityChanged;
        }

        void Kinect_InputModalityChanged(object sender, InputModalityChangedEventArgs e)
        {
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            if (Kinect.CurrentInputModality == InputModality.Controller)
            {
                // A focused element that is not a Control is stored as null.
                _prevFocus = FocusManager.GetFocusedElement() as Control;
                ButtonVisibility = Visibility.Visible;
            }
            else
            {
                // If focus has moved since Controller mode was recorded, focus goes back to the
                // page's start element. A _prevFocus that was never set is null, so any focused
                // element counts as moved.
                if (_prevFocus != FocusManager.GetFocusedElement())
                {
                    // This runs from Loaded, modality changes and OnApplyTemplate, so the page is
                    // looked up from this control, which is there with or without its template's
                    // exit button.
                    var page = this.FindParentOfType<Page>();
                    if (page != null)
                    {
                        GamePadFocusManager.SetFocusOnStartFocus(page);
                    }
                }

                ButtonVisibility = Visibility.Collapsed;
            }
        }

        public Visibility ButtonVisibility
        {
            get { return (Visibility)GetValue(ButtonVisibilityProperty); }
            // The setter is private, so modality alone drives the visibility.
            private set { SetValue(ButtonVisibilityProperty, value); }
        }

        public ICommand OnClickCommand
        {
            get { return (ICommand)GetValue(OnClickCommandProperty); }
            set { SetValue(OnClickCommandProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            // Only a Button is wired here. Any other template child leaves exitButton null, which
            // skips click handling and focus forwarding.
            exitButton = GetTemplateChild("ExitButton") as Button;

            if (exitButton != null)
            {
                exitButton.Click += ExitButton_Click;
                exitButton.IsMagnetic = true;
            }

            // Visibility is refreshed once the template exists, in addition to the Loaded call.
            UpdateVisibility();

            base.OnApplyTemplate();
        }

        /// <summary>
        /// A bound OnClickCommand takes precedence and is executed with a null parameter.
        /// CanExecute is not consulted. Without a command, the MVVM Light default messenger
        /// broadcasts a NavigateBackMessage instead.
        /// </summary>
        void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            if (OnClickCommand != null)
            {
                OnClickCommand.Execute(null);
            }
            else
            {
                Messenger.Default.Send(new NavigateBackMessage());
            }
        }
    }
}
