// Stands in for the console's input system: a controller button goes to an open system dialog,
// else to the focused element as a routed gamepad press and, unless handled, as a key press; the
// virtual keyboard types into the focused text box.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace XboxPlatform
{
    public static class ConsoleInput
    {
        public static void PressButton(GamePadButton button)
        {
            var dialog = ConsoleShell.OpenDialog;
            if (dialog != null)
            {
                PressOnDialog(dialog, button);
                return;
            }

            var target = FocusManager.GetFocusedElement() as UIElement ?? (Application.Current == null ? null : Application.Current.RootVisual);
            if (target == null)
            {
                return;
            }

            var down = new GamePadButtonEventArgs(button) { OriginalSource = target };
            target.RaiseGamePadButtonDown(down);
            var key = KeyOf(button);
            if (!down.Handled && key != Key.None)
            {
                target.RaiseKeyDown(new KeyEventArgs(key));
            }
        }

        /// <summary>
        /// The virtual keyboard replaces the focused text box's text; false when none has focus.
        /// </summary>
        public static bool TypeText(string text)
        {
            var textBox = FocusManager.GetFocusedElement() as TextBox;
            if (textBox == null)
            {
                return false;
            }

            textBox.Text = text;
            return true;
        }

        private static void PressOnDialog(ShellDialog dialog, GamePadButton button)
        {
            switch (button)
            {
                case GamePadButton.Up:
                case GamePadButton.Left:
                    dialog.Highlighted = Math.Max(0, dialog.Highlighted - 1);
                    break;
                case GamePadButton.Down:
                case GamePadButton.Right:
                    dialog.Highlighted = Math.Min(dialog.Buttons.Count - 1, dialog.Highlighted + 1);
                    break;
                case GamePadButton.A:
                    ConsoleShell.Answer(dialog.Highlighted);
                    break;
                case GamePadButton.B:
                    ConsoleShell.Answer(null);
                    break;
            }
        }

        private static Key KeyOf(GamePadButton button)
        {
            switch (button)
            {
                case GamePadButton.Up:
                    return Key.Up;
                case GamePadButton.Down:
                    return Key.Down;
                case GamePadButton.Left:
                    return Key.Left;
                case GamePadButton.Right:
                    return Key.Right;
                case GamePadButton.A:
                    return Key.Enter;
                case GamePadButton.B:
                    return Key.Escape;
                default:
                    return Key.None;
            }
        }
    }
}
