/*
 * Formats a TimeSpan as whole minutes through Localization.Format with the TimeFormat key; the
 * cast truncates, so 90.9 minutes gives 90.
 */
namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    using System;    
    using Microsoft.Xbox.Samples.Video.Common.Resources;

    public static class TimeSpanHelper
    {
        public static string ToFormattedString(this TimeSpan timeSpan)
        {
            return Localization.Format("TimeFormat", (int)timeSpan.TotalMinutes);
        }
    }
}
