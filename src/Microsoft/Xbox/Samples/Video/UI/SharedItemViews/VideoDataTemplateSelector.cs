/*
 * Chooses each content item's template by a naming convention. On a content change it looks up
 * TypeName plus "DataTemplate" in the ResourceDictionary a subclass supplies, and throws if no
 * entry exists. It stays disabled while empty, and when it takes focus itself it hands gamepad
 * focus to its first child Control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Controls.GamePad;

namespace Microsoft.Xbox.Samples.Video.UI.SharedItemViews
{
    public abstract class VideoDataTemplateSelector : ContentControl
    {
        protected abstract ResourceDictionary ResourceDictionary { get; }

        protected VideoDataTemplateSelector()
        {
            IsEnabled = false;
            GotFocus += VideoDataTemplateSelector_GotFocus;
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            IsEnabled = newContent != null;

            if (newContent != null)
            {
                // Uses the short type name, so content of type MovieViewModel needs a
                // MovieViewModelDataTemplate entry, and same-named types in different namespaces
                // share one entry.
                var templateName = newContent.GetType().Name + "DataTemplate";
                if (!ResourceDictionary.Contains(templateName))
                {
                    throw new Exception(string.Format(
                        "The following type {0} does not have a related DataTemplate in the VideoDataTemplatesResourceDictionary.xaml", newContent.GetType().FullName));
                }
                ContentTemplate = (DataTemplate)ResourceDictionary[templateName];
            }

            base.OnContentChanged(oldContent, newContent);
        }

        private void VideoDataTemplateSelector_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus dance, to ensure that gamepad focus is configured correctly.
            var childControl = VisualTreeQueryHelper.FindFirstChild<Control>(this);
            // Only acts when this control, not a descendant, holds focus.
            if (childControl != null && FocusManager.GetFocusedElement() == this)
            {
                GamePadFocusManager.FocusOn(childControl);
            }
        }
    }
}
