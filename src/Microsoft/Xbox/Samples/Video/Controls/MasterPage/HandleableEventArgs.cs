/*
 * Event arguments with a Handled flag that a receiving handler can set.
 */
namespace Microsoft.Xbox.Samples.Video.Controls.MasterPage
{
    using System;

    public class HandleableEventArgs : EventArgs
    {
        public HandleableEventArgs()
        {
        }

        public bool Handled { get; set; }
    }
}
