/*
 * Code-behind for the error prompt that, when initial focus is needed, focuses the element named
 * by the view model's DefaultFocusButton and otherwise falls back to the exit button.
 */
using System;
using System.Windows;

using Microsoft.Xbox.Samples.Video.Controls.GamePad;

using TalvaNor.UI;

namespace Microsoft.Xbox.Samples.Video.UI.ErrorPrompt
{
    public partial class ErrorPromptView : FocusableView
    {
        public ErrorPromptView()
        {
            InitializeComponent();
        }

        protected override void FocusInitialElement()
        {
            var defaultFocus = ((ErrorPromptViewModel)ViewModel).DefaultFocusButton;
            var defaultFocusButton = FindName(defaultFocus) as FrameworkElement;

            Action action = () => ExitButton.Focus();

            // FindName gives null for an unknown name, and the as-cast gives null for a
            // non-FrameworkElement, so either case keeps the ExitButton fallback.
            if (defaultFocusButton != null)
            {
                action = () => GamePadFocusManager.FocusOn(defaultFocusButton);
            }

            action();
        }
    }
}
