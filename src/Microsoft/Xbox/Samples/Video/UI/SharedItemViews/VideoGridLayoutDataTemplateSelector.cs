/*
 * Grid-layout subclass of the template selector; the base reads ResourceDictionary on every
 * non-null content change.
 */
using System;

namespace Microsoft.Xbox.Samples.Video.UI.SharedItemViews
{
    public class VideoGridLayoutDataTemplateSelector : VideoDataTemplateSelector
    {
        protected override System.Windows.ResourceDictionary ResourceDictionary
        {
            get { throw new NotImplementedException("look at the VideoListLayoutDataTemplateSelector and follow the pattern."); }
        }
    }
}
