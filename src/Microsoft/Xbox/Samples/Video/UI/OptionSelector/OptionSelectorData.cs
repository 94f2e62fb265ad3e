/*
 * Bundles the option strings and title for an option selector with an Action<string> notification
 * callback.
 */
namespace Microsoft.Xbox.Samples.Video.UI.OptionSelector
{
    using System;
    using System.Collections.Generic;

    public class OptionSelectorData
    {
        public IList<string> Options { get; set; }
        public string Title { get; set; }
        public Action<string> NotificationCallback { get; set; }
    }
}
