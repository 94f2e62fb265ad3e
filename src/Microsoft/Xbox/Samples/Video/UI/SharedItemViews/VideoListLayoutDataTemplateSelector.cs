/*
 * Gives the base template selector a resource dictionary loaded from a relative component URI. The
 * dictionary is built on first access and cached in a static field shared by all instances.
 */
namespace Microsoft.Xbox.Samples.Video.UI.SharedItemViews
{
    using System;
    using System.Windows;

    public class VideoListLayoutDataTemplateSelector : VideoDataTemplateSelector
    {
        private static ResourceDictionary _resourceDictionary;

        protected override ResourceDictionary ResourceDictionary
        {
            get
            {
                return _resourceDictionary ?? (_resourceDictionary = new ResourceDictionary 
                { 
                    Source = new Uri("/TalvaNor.UI;component/SharedItemViews/VideoDataTemplatesResourceDictionary.xaml", UriKind.Relative) 
                });
            }
        }
    }
}
