// Stands in for the console SDK's legend: the button texts (A, B, X, Y) shown at the bottom of
// the screen. An element shows the texts set on it or its nearest parent; the shell stand-in
// reads them for the focused element.
using System.Windows;

namespace Microsoft.Xbox.Controls
{
    public static class Legend
    {
        public static readonly DependencyProperty AButtonTextProperty = Inherited("AButtonText");

        public static readonly DependencyProperty BButtonTextProperty = Inherited("BButtonText");

        public static readonly DependencyProperty XButtonTextProperty = Inherited("XButtonText");

        public static readonly DependencyProperty YButtonTextProperty = Inherited("YButtonText");

        public static void SetAButtonText(DependencyObject element, string value)
        {
            element.SetValue(AButtonTextProperty, value);
        }

        public static string GetAButtonText(DependencyObject element)
        {
            return (string)element.GetValue(AButtonTextProperty);
        }

        public static void SetBButtonText(DependencyObject element, string value)
        {
            element.SetValue(BButtonTextProperty, value);
        }

        public static string GetBButtonText(DependencyObject element)
        {
            return (string)element.GetValue(BButtonTextProperty);
        }

        public static void SetXButtonText(DependencyObject element, string value)
        {
            element.SetValue(XButtonTextProperty, value);
        }

        public static string GetXButtonText(DependencyObject element)
        {
            return (string)element.GetValue(XButtonTextProperty);
        }

        public static void SetYButtonText(DependencyObject element, string value)
        {
            element.SetValue(YButtonTextProperty, value);
        }

        public static string GetYButtonText(DependencyObject element)
        {
            return (string)element.GetValue(YButtonTextProperty);
        }

        private static DependencyProperty Inherited(string name)
        {
            var property = DependencyProperty.RegisterAttached(name, typeof(string), typeof(Legend), new PropertyMetadata(null));
            property.Inherits = true;
            return property;
        }
    }
}
