// Stands in for the console's shell: the state that the console keeps outside the app (open
// system dialogs) and that the shell stand-in (stubs/XboxHost) reads and drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace XboxPlatform
{
    public sealed class ShellDialog
    {
        internal ShellDialog(string title, string text, IEnumerable<string> buttons, Action<int?> answered)
        {
            this.Title = title;
            this.Text = text;
            this.Buttons = buttons.ToList();
            this.Answered = answered;
        }

        public string Title { get; private set; }

        public string Text { get; private set; }

        public IList<string> Buttons { get; private set; }

        /// <summary>
        /// The button the controller's A would pick.
        /// </summary>
        public int Highlighted { get; internal set; }

        internal Action<int?> Answered { get; private set; }
    }

    public static partial class ConsoleShell
    {
        private static readonly List<ShellDialog> dialogs = new List<ShellDialog>();

        /// <summary>
        /// The system dialog on top, if any.
        /// </summary>
        public static ShellDialog OpenDialog
        {
            get
            {
                lock (dialogs)
                {
                    return dialogs.LastOrDefault();
                }
            }
        }

        internal static void Open(ShellDialog dialog)
        {
            lock (dialogs)
            {
                dialogs.Add(dialog);
            }
        }

        /// <summary>
        /// Answers the dialog on top with a button index, or null when it is cancelled; the app
        /// hears of it on its dispatcher.
        /// </summary>
        public static void Answer(int? button)
        {
            ShellDialog dialog;
            lock (dialogs)
            {
                dialog = dialogs.LastOrDefault();
                if (dialog == null)
                {
                    return;
                }

                dialogs.Remove(dialog);
            }

            Deployment.Current.Dispatcher.BeginInvoke(new Action(() => dialog.Answered(button)));
        }

        internal static void Close(ShellDialog dialog)
        {
            lock (dialogs)
            {
                dialogs.Remove(dialog);
            }
        }

        /// <summary>
        /// Forgets the state of a previous run.
        /// </summary>
        public static void Reset()
        {
            lock (dialogs)
            {
                dialogs.Clear();
            }

            ResetProfiles();
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.ForgetListeners();
            Microsoft.Xbox.Controls.VuiBar.Current.IsEnabled = true;
        }
    }
}
