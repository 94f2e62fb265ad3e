/*
 * Extension that runs an optional callback and does nothing when it is null.
 */
using System;

namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    public static class ActionHelpers
    {
        public static void InvokeIfNotNull(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
