/*
 * Shows a message box with caller-supplied button labels and reports the result to an optional
 * callback. Both overloads end in the player-indexed one. That overload checks its arguments,
 * builds the box, and opens it for the engaged Kinect user's tracking id when Kinect is the active
 * input, or for the given player index otherwise. The callback is handed to OpenAsync and read
 * back from the completion arguments in the Completed handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xbox.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    public class MessageBoxService : IMessageBoxService
    {
        public void ShowMessageBox(String title, String text, IEnumerable<string> buttonLabels, Action<MessageBoxCompletedArgs> callback = null)
        {
            // Uses player index 0.
            ShowMessageBox(0, title, text, buttonLabels, callback);
        }

        public void ShowMessageBox(Int32 playerIndex, String title, String text, IEnumerable<string> buttonLabels, Action<MessageBoxCompletedArgs> callback = null)
        {
            if (title == null)
                throw new ArgumentNullException("title");
            // Unlike title, an empty text is rejected as well as a null one.
            if (String.IsNullOrEmpty(text))
                throw new ArgumentNullException("text");
            if (buttonLabels == null)
                throw new ArgumentNullException("buttonLabels");

            if (!buttonLabels.Any())
                throw new ArgumentException("Must have at least one button label", "buttonLabels");

            var messageBox = new Microsoft.Xna.Framework.GamerServices.MessageBox
            {
                Title = title,
                Text = text,
                Buttons = buttonLabels
            };

            // The handler is hooked only when there is a callback to deliver to, and it unhooks
            // itself after it fires.
            if(callback != null) 
                messageBox.Completed += MessageBox_Completed;
            
            var kinect = Microsoft.Xbox.Input.Kinect.CurrentInputModality == InputModality.Kinect;
            if (kinect && Microsoft.Xbox.Input.Kinect.EngagedUserInformation != null)
            {
                // When the engaged user's own player index equals 254, the index passed by the
                // caller is used instead.
                if (Kinect.EngagedUserInformation.PlayerIndex != 254)
                {
                    messageBox.OpenAsync(Kinect.EngagedUserInformation.TrackingId, (PlayerIndex)Kinect.EngagedUserInformation.PlayerIndex,callback);
                }
                else
                {
                    messageBox.OpenAsync(Kinect.EngagedUserInformation.TrackingId, (PlayerIndex)playerIndex,callback);
                }
            }
            else
            {
                messageBox.OpenAsync((PlayerIndex)playerIndex,callback);
            }
        }

        void MessageBox_Completed(object sender, MessageBoxCompletedEventArgs e)
        {
            var mb = sender as MessageBox;
            if (mb != null)
                mb.Completed -= MessageBox_Completed;

            // The callback given to OpenAsync is expected back here as the user state; any other
            // value is ignored.
            var callback = e.UserState as Action<MessageBoxCompletedArgs>;

            if (callback != null)
                callback(new MessageBoxCompletedArgs(e.Result, e.Cancelled));
        }
    }
}
