using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using XboxPlatform;

namespace XboxApplication.Tests.Controls
{
    /// <summary>
    /// Shows an element as the application's root visual and drives it as the console does: runs
    /// the dispatcher, sends controller buttons to the focused element, reads the visible texts.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// An application (controls read its host), a container ready for use and a fresh
        /// dispatcher on this thread.
        /// </summary>
        public static void Prepare()
        {
            if (Application.Current == null)
            {
                new Application();
            }

            IoC.DeclareReady();
            Deployment.Current.Dispatcher.AttachToCurrentThread();
        }

        public static T Show<T>(T root)
            where T : UIElement
        {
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

        public static void Press(GamePadButton button)
        {
            ConsoleInput.PressButton(button);
            Pump();
        }

        public static DataTemplate Template(string xaml)
        {
            return (DataTemplate)XamlReader.Load("<DataTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'>" + xaml + "</DataTemplate>");
        }

        /// <summary>
        /// The current state of a group in the control's template.
        /// </summary>
        public static string State(Control control, string group)
        {
            var root = (FrameworkElement)System.Windows.Media.VisualTreeHelper.GetChild(control, 0);
            var state = VisualStateManager.GetVisualStateGroups(root).OfType<VisualStateGroup>().Single(g => g.Name == group).CurrentState;
            return state == null ? null : state.Name;
        }

        public static T Find<T>(DependencyObject root, Func<T, bool> match = null)
            where T : DependencyObject
        {
            return root.FindChildrenOfType<T>().First(match ?? (t => true));
        }

        /// <summary>
        /// The texts of the focused element.
        /// </summary>
        public static string Focused
        {
            get
            {
                var element = FocusManager.GetFocusedElement() as UIElement;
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
