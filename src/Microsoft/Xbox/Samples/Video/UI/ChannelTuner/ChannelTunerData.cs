/*
 * Holds one callback that takes a string notification.
 */
using System;

namespace Microsoft.Xbox.Samples.Video.UI.ChannelTuner
{
    public class ChannelTunerData
    {
        public Action<string> NotificationCallback { get; set; }
    }
}
