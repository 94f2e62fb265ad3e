/*
 * Formats a count followed by a localized noun chosen by whether the count is one.
 */
using Microsoft.Xbox.Samples.Video.Common.Resources;

namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    public static class CountHelper
    {
        public static string ToFormattedItemString(this int count)
        {
            // Only exactly 1 takes the singular key; 0 and negative counts use the plural.
            string localizationKey = (count == 1) ? "Item" : "Items";
            return string.Format("{0} {1}", count, Localization.GetByLocalizationKey(localizationKey));
        }
    }
}
