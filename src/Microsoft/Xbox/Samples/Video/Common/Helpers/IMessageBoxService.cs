/*
 * Shows a message box with a title, text and button labels, and reports the outcome through an
 * optional MessageBoxCompletedArgs callback.
 */
using System;
using System.Collections.Generic;

namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    public interface IMessageBoxService
    {
        void ShowMessageBox(
            string title, 
            string text, 
            IEnumerable<string> buttonLabels, 
            Action<MessageBoxCompletedArgs> callback = null);

        /// <summary>
        /// Same as the first overload, but it also takes a player index.
        /// </summary>
        void ShowMessageBox(
            int playerIndex,
            string title,
            string text,
            IEnumerable<string> buttonLabels,
            Action<MessageBoxCompletedArgs> callback = null);
    }
}
