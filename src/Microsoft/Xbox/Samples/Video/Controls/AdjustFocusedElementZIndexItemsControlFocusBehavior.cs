/*
 * Raises the item container that holds the focused element inside an ItemsControl above its
 * siblings, then lowers it when that container loses focus. Focus tracking runs only between the
 * control's Loaded and Unloaded events. On focus, the focused Control's DataContext is mapped back
 * to its item container. That container's current ZIndex is stored in one field shared by all
 * items, the container is set to 8000, and it gets a LostFocus handler that runs once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Microsoft.Xbox.Controls;

namespace Microsoft.Xbox.Samples.Video.Controls
{
    /// <summary>
    /// Adjusts set ZIndex to a topmost level for the item in items control that owns the element that has focus
    /// </summary>
    public class AdjustFocusedElementZIndexItemsControlFocusBehavior : Behavior<ItemsControl>
    {
        private const int TopMostZIndex = 8000;

        /// <summary>
        /// Initializes behavior to attach it to associated items control
        /// </summary>
        protected override void OnAttached()
        {
            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.Loaded += AssociatedObjectLoaded;
                this.AssociatedObject.Unloaded += AssociatedObjectUnloaded;
            }
            base.OnAttached();
        }

        /// <summary>
        /// Detaches behavior from associated items control thus it eliminates handlers and references
        /// </summary>
        protected override void OnDetaching()
        {
            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.Loaded -= AssociatedObjectLoaded;
                this.AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
            }
            base.OnDetaching();
        }

        void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.GotFocus += AssociatedObjectGotFocus;
        }

        void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.GotFocus -= AssociatedObjectGotFocus;
        }

        private int originalZIndex;

        /// <summary>
        /// GotFocus bubbles up from any focused descendant, and the sender here is the ItemsControl
        /// itself, so the focused element is read from FocusManager instead.
        /// </summary>
        void AssociatedObjectGotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.AssociatedObject.Items == null)
            {
                return;
            }
            if (this.AssociatedObject.Items.Count <= 0)
            {
                return;
            }

            Control focusedItem = FocusManager.GetFocusedElement() as Control;
            if (focusedItem != null && focusedItem.DataContext != null && this.AssociatedObject.ItemContainerGenerator != null)
            {
                // ContainerFromItem finds a container only when the focused control's DataContext
                // is one of this control's items, and the direct cast requires that container to
                // be a ContinuousListItem.
                ContinuousListItem fe = (ContinuousListItem)this.AssociatedObject.ItemContainerGenerator.ContainerFromItem(focusedItem.DataContext);
                if (fe != null)
                {
                    originalZIndex = Canvas.GetZIndex(fe);
                    Canvas.SetZIndex(fe, TopMostZIndex);

                    fe.LostFocus += CurrentFocusedItemLostFocus;
                }
            }
        }

        void CurrentFocusedItemLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var fe = sender as System.Windows.UIElement;
            if (fe != null)
            {
                // The restored value is capped at 7900. An original of 0 comes back as 0, but an
                // original read as 8000, from a container that was still raised, comes back as
                // 7900. The handler then removes itself, so each raise gets exactly one restore.
                Canvas.SetZIndex(fe, System.Math.Min(originalZIndex, TopMostZIndex - 100));
                fe.LostFocus -= CurrentFocusedItemLostFocus;
            }
        }
    }
}
