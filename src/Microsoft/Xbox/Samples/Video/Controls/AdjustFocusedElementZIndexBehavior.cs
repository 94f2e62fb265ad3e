using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Microsoft.Xbox.Samples.Video.Controls
{
    /// <summary>
    /// Adjusts set ZIndex to a topmost level for the associated element when it gets focus and then set it back to an original value
    /// </summary>
    public class AdjustFocusedElementZIndexBehavior : Behavior<UIElement>
    {
        /// <summary>
        /// Must be above every sibling's ZIndex in the same panel for the focused element to draw
        /// on top.
        /// </summary>
        private const int TopMostZIndex = 9999;
        /// <summary>
        /// Holds one value only, so a second GotFocus before LostFocus overwrites it with 9999 and
        /// that value is then restored.
        /// </summary>
        int originalZIndex;

        /// <summary>
        /// Initializes behavior to attach it to associated element
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();            
            AssociatedObject.GotFocus += new System.Windows.RoutedEventHandler(AssociatedObject_GotFocus);
            AssociatedObject.LostFocus += new System.Windows.RoutedEventHandler(AssociatedObject_LostFocus);
        }

        /// <summary>
        /// Detaches behavior from associated element thus it eliminates handlers and references
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.GotFocus -= AssociatedObject_GotFocus;
            AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
        }

        /// <summary>
        /// Saves the current ZIndex before raising it, so LostFocus can put it back.
        /// </summary>
        void AssociatedObject_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var fe = sender as System.Windows.UIElement;
            if(fe != null)
            {
                originalZIndex = Canvas.GetZIndex(fe);
                Canvas.SetZIndex(fe, TopMostZIndex);
            }
        }

        void AssociatedObject_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var fe = sender as System.Windows.UIElement;
            if (fe != null)
            {
                Canvas.SetZIndex(fe, originalZIndex);
            }
        }
    }
}
