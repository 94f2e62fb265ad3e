// Stands in for XNA gamer services: the guide and its message boxes, which the shell stand-in
// shows and answers (stubs/XboxHost).
using System;
using System.Collections.Generic;
using XboxPlatform;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four,

        /// <summary>
        /// Any player: a user the console acts for without a controller of their own.
        /// </summary>
        Any = 255
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// True while a system dialog is open.
        /// </summary>
        public static bool IsVisible
        {
            get { return ConsoleShell.OpenDialog != null; }
        }
    }

    public class MessageBoxCompletedEventArgs : EventArgs
    {
        public MessageBoxCompletedEventArgs(int? result, bool cancelled, object userState)
        {
            this.Result = result;
            this.Cancelled = cancelled;
            this.UserState = userState;
        }

        public int? Result { get; private set; }

        public bool Cancelled { get; private set; }

        public object UserState { get; private set; }
    }

    public class MessageBox
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public IEnumerable<string> Buttons { get; set; }

        public event EventHandler<MessageBoxCompletedEventArgs> Completed;

        public void OpenAsync(PlayerIndex playerIndex, object userState)
        {
            ConsoleShell.Open(new ShellDialog(this.Title, this.Text, this.Buttons ?? new string[0], result =>
            {
                if (this.Completed != null)
                {
                    this.Completed(this, new MessageBoxCompletedEventArgs(result, result == null, userState));
                }
            }));
        }

        public void OpenAsync(object userState)
        {
            this.OpenAsync(PlayerIndex.One, userState);
        }

        public void OpenAsync(int trackingId, object userState)
        {
            this.OpenAsync(PlayerIndex.One, userState);
        }

        public void OpenAsync(int trackingId, PlayerIndex playerIndex, object userState)
        {
            this.OpenAsync(playerIndex, userState);
        }
    }

    public class NuiControllerRequiredCompletedEventArgs : EventArgs
    {
        public bool Cancelled { get; internal set; }
    }

    public static class NuiGuide
    {
        public static event EventHandler<NuiControllerRequiredCompletedEventArgs> ShowControllerRequiredCompleted;

        public static void ShowTroubleShooting()
        {
        }

        /// <summary>
        /// Asks the user to pick up a controller; answered like a message box with one button.
        /// </summary>
        public static void ShowControllerRequiredAsync(int trackingId, object userState)
        {
            ConsoleShell.Open(new ShellDialog("Controller required", "Pick up a controller to continue.", new[] { "Continue" }, result =>
            {
                if (ShowControllerRequiredCompleted != null)
                {
                    ShowControllerRequiredCompleted(null, new NuiControllerRequiredCompletedEventArgs { Cancelled = result == null });
                }
            }));
        }
    }
}
