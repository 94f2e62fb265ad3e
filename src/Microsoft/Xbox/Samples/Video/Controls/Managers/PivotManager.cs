/*
 * Keeps ItemsControlRotator instances inside a Pivot running only on the selected item. Setting
 * the attached IsPivotControl to true hooks the pivot's Loaded and Unloaded events. Loaded
 * subscribes to SelectionChanged and runs an update at once, and Unloaded drops that subscription.
 * Each update walks every pivot item, finds its rotators in the visual tree, starts those of the
 * selected item and stops the rest. The class holds no state of its own; the event subscriptions
 * on each pivot are the only link between calls.
 */
namespace Microsoft.Xbox.Samples.Video.Controls.Managers
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using Microsoft.Xbox.Controls;
    using Microsoft.Xbox.Samples.Video.Common.Helpers;
    using Microsoft.Xbox.Samples.Video.Controls.Rotator;

    public class PivotManager
    {
        public static readonly DependencyProperty IsPivotControlProperty =
            DependencyProperty.RegisterAttached(
            "IsPivotControl",
            typeof(bool),
            typeof(PivotManager),
            new PropertyMetadata(false, OnIsPivotControlPropertyChanged));

        public static bool GetIsPivotControl(Pivot element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(PivotManager.IsPivotControlProperty);
        }

        /// <summary>
        /// A sender that isn't a Pivot reaches the update as null, and nothing happens.
        /// </summary>
        public static void OnPivotSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateRotatorsInPivot(sender as Pivot);
        }

        public static void SetIsPivotControl(Pivot element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(PivotManager.IsPivotControlProperty, value);
        }

        private static void OnIsPivotControlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pivot = d as Pivot;
            if (pivot == null)
            {
                return;
            }

            // Handlers are removed first and added back only for true, so toggling the property
            // neither stacks Loaded and Unloaded handlers nor leaves them on after false.
            pivot.Loaded -= SenderLoaded;
            pivot.Unloaded -= SenderUnloaded;
            if ((bool)e.NewValue)
            {
                pivot.Loaded += SenderLoaded;
                pivot.Unloaded += SenderUnloaded;
            }
        }

        private static void UpdateRotatorsInPivot(Pivot pivot)
        {
            if (pivot != null)
            {
                foreach (var pivotItem in pivot.Items)
                {
                    // Each item is cast to FrameworkElement, so the pivot's Items must be elements
                    // such as PivotItem; a plain data object here throws InvalidCastException.
                    var itemRotators = VisualTreeQueryHelper.FindChildrenOfType<ItemsControlRotator>((FrameworkElement)pivotItem);
                    // With three items and the second selected, the second item's rotators start
                    // and the first and third items' rotators stop; continue keeps the selected
                    // item out of the stop loop.
                    if (pivotItem == pivot.SelectedItem)
                    {
                        foreach (var itemsControlRotator in itemRotators)
                        {
                            itemsControlRotator.StartRotation();
                        }

                        continue;
                    }

                    foreach (var itemsControlRotator in itemRotators)
                    {
                        itemsControlRotator.StopRotation();
                    }
                }
            }
        }

        private static void SenderLoaded(object sender, RoutedEventArgs e)
        {
            var pivot = sender as Pivot;
            if (pivot == null)
            {
                return;
            }

            pivot.SelectionChanged += OnPivotSelectionChanged;
            // Runs once on load so the rotators match the current selection before any
            // SelectionChanged arrives.
            UpdateRotatorsInPivot(pivot);
        }

        private static void SenderUnloaded(object sender, RoutedEventArgs e)
        {
            var pivot = sender as Pivot;
            if (pivot == null)
            {
                return;
            }

            // Rotators are not stopped here; only further selection updates end.
            pivot.SelectionChanged -= OnPivotSelectionChanged;
        }
    }
}
