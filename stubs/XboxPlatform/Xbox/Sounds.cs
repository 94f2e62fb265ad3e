// Stands in for the console SDK's sounds: the system's button sounds (blank placeholder files
// packed in this assembly) and the click sound an element plays, which nothing hears here.
using System;
using System.Windows;

namespace Microsoft.Xbox.Media
{
    public static class Sounds
    {
        public static readonly DependencyProperty ButtonClickUriProperty =
            DependencyProperty.RegisterAttached("ButtonClickUri", typeof(Uri), typeof(Sounds), new PropertyMetadata(null));

        public static Uri DefaultButtonBackUri
        {
            get { return new Uri("/XboxPlatform;component/Sounds/ButtonBack.wav", UriKind.Relative); }
        }

        public static void SetButtonClickUri(UIElement element, Uri value)
        {
            element.SetValue(ButtonClickUriProperty, value);
        }

        public static Uri GetButtonClickUri(UIElement element)
        {
            return (Uri)element.GetValue(ButtonClickUriProperty);
        }
    }
}
