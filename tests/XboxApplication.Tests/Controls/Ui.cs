using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xbox.Samples.Video.Common.Helpers;

namespace XboxApplication.Tests.Controls
{
    /// <summary>
    /// Shows an element as the application's root visual and drives it as the console does: runs
    /// the dispatcher, sends controller buttons to the focused element, reads the visible texts.
    /// </summary>
    internal static class Ui
    {
        public static T Show<T>(T root)
            where T : UIElement
        {
            if (Application.Current == null)
            {
                new Application();
            }

            Application.Current.RootVisual = root;
            Pump();
            return root;
        }

        public static void Pump()
        {
            while (Deployment.Current.Dispatcher.RunOne())
            {
            }
        }

        /// <summary>
        /// Runs the dispatcher and its timers until the condition holds (at most a few seconds).
        /// </summary>
        public static void PumpUntil(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            for (Pump(); !condition() && clock.Elapsed < TimeSpan.FromSeconds(5); Pump())
            {
                Deployment.Current.Dispatcher.WaitForWork(TimeSpan.FromMilliseconds(50));
            }
        }

        /// <summary>
        /// A direction raises its key, then every button raises its gamepad event, on the focused
        /// element.
        /// </summary>
        public static void Press(GamePadButton button)
        {
            var focused = (UIElement)FocusManager.GetFocusedElement();
            var key = button == GamePadButton.Up ? Key.Up : button == GamePadButton.Down ? Key.Down : button == GamePadButton.Left ? Key.Left : button == GamePadButton.Right ? Key.Right : Key.None;
            var keyArgs = new KeyEventArgs(key);
            if (key != Key.None)
            {
                focused.RaiseKey(keyArgs, true);
            }

            if (!keyArgs.Handled)
            {
                focused.RaiseGamePadButton(new GamePadButtonEventArgs(button), true);
            }

            Pump();
        }

        public static T Find<T>(DependencyObject root, Func<T, bool> match = null)
            where T : DependencyObject
        {
            return root.FindChildrenOfType<T>().First(match ?? (t => true));
        }

        public static string Focused
        {
            get
            {
                var element = FocusManager.GetFocusedElement() as ContentControl;
                return element == null ? null : string.Join(" ", Texts(element));
            }
        }

        /// <summary>
        /// The texts shown, in tree order: text blocks and content shown as text.
        /// </summary>
        public static List<string> Texts(UIElement root)
        {
            var texts = new List<string>();
            Collect(root, texts);
            return texts;
        }

        private static void Collect(DependencyObject element, List<string> texts)
        {
            if (element is UIElement && ((UIElement)element).Visibility != Visibility.Visible)
            {
                return;
            }

            var textBlock = element as TextBlock;
            var presenter = element as ContentPresenter;
            if (textBlock != null && !string.IsNullOrEmpty(textBlock.Text))
            {
                texts.Add(textBlock.Text);
            }
            else if (presenter != null && presenter.Content is string && presenter.ContentTemplate == null)
            {
                texts.Add((string)presenter.Content);
            }

            for (var i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Collect(System.Windows.Media.VisualTreeHelper.GetChild(element, i), texts);
            }
        }
    }
}
