/*
 * Tells whether keyboard focus is on an element or anywhere inside it. It climbs the visual tree
 * from the focused element and sets the captured flag when it meets the given element.
 */
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    /// <summary>
    /// helps determine if a given element contains focus in its visual tree
    /// </summary>
    public static class FocusHelper
    {
        public static bool ContainsFocus(this FrameworkElement element)
        {
            bool containsFocus = false;

            // A focused object that is not a FrameworkElement becomes null here, so the answer is
            // false.
            DependencyObject focusedElement = FocusManager.GetFocusedElement() as FrameworkElement;

            if (focusedElement != null)
            {
                VisualTreeQueryHelper.ClimbVisualTree(focusedElement, delegate(DependencyObject current)
                {
                    if (current == element)
                    {
                        containsFocus = true;
                        return false;
                    }

                    return true;
                });
            }

            return containsFocus;
        }
    }
}
