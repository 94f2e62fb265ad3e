/*
 * Shows up to eight items of a bound list in eight templated slots, plus a "more" button when the
 * list is longer. Each slot's item is exposed through the Item0–Item7 properties. Replacing
 * ItemsSource or ItemTemplate, or applying the template, runs one pass: it sets the slot
 * visibility states first and then copies the list entries into the slot properties. Clicking the
 * more button sends a navigation message carrying the whole list and the overflow title. Focus
 * inside the grid is remembered as an index kept by GamePadFocusManager. The index is saved when a
 * child button takes focus or when navigation starts, and it is restored to the matching
 * ContentControl when focus enters the grid itself.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Controls.GamePad;
using Microsoft.Xbox.Samples.Video.Services.Messages;

namespace Microsoft.Xbox.Samples.Video.Controls.GridLayout
{
    // The template supplies these parts and states. Each part lookup is null-checked, so a
    // template without btn7 or btnMore just loses the focus hand-off or the click handling.
    [TemplatePart(Name = "btn0", Type = typeof(Control))]
    [TemplatePart(Name = "btn7", Type = typeof(Control))]
    [TemplatePart(Name = "btnMore", Type = typeof(Control))]
    [TemplateVisualState(Name = "Button0Visible", GroupName = "Button0States")]
    [TemplateVisualState(Name = "Button0NotVisible", GroupName = "Button0States")]
    [TemplateVisualState(Name = "Button1Visible", GroupName = "Button1States")]
    [TemplateVisualState(Name = "Button1NotVisible", GroupName = "Button1States")]
    [TemplateVisualState(Name = "Button2Visible", GroupName = "Button2States")]
    [TemplateVisualState(Name = "Button2NotVisible", GroupName = "Button2States")]
    [TemplateVisualState(Name = "Button3Visible", GroupName = "Button3States")]
    [TemplateVisualState(Name = "Button3NotVisible", GroupName = "Button3States")]
    [TemplateVisualState(Name = "Button4Visible", GroupName = "Button4States")]
    [TemplateVisualState(Name = "Button4NotVisible", GroupName = "Button4States")]
    [TemplateVisualState(Name = "Button5Visible", GroupName = "Button5States")]
    [TemplateVisualState(Name = "Button5NotVisible", GroupName = "Button5States")]
    [TemplateVisualState(Name = "Button6Visible", GroupName = "Button6States")]
    [TemplateVisualState(Name = "Button6NotVisible", GroupName = "Button6States")]
    [TemplateVisualState(Name = "Button7Visible", GroupName = "Button7States")]
    [TemplateVisualState(Name = "Button7NotVisible", GroupName = "Button7States")]
    [TemplateVisualState(Name = "MoreButtonVisible", GroupName = "MoreButtonStates")]
    [TemplateVisualState(Name = "MoreButtonNotVisible", GroupName = "MoreButtonStates")]
    public class FourByTwoGrid : Control
    {
        // btn0 is stored but never read.
        private Control button0;
        // The eighth slot. When it takes focus while more than eight items exist, focus moves on
        // to the more button.
        private Control button7;
        // Looked up as ButtonBase so that Click can be hooked; a btnMore part of any other type
        // leaves this null.
        private ButtonBase moreButton;

        /// <summary>
        /// ItemsSource Dependency Property 
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IList), typeof(FourByTwoGrid), new PropertyMetadata(null, OnItemsSourcePropertyChanged));

        /// <summary>
        /// ItemTemplate Dependency Property 
        /// </summary>
        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(FourByTwoGrid), new PropertyMetadata(null, OnItemTemplatePropertyChanged));

        /// <summary>
        /// ItemsCountText Dependency Property 
        /// </summary>
        public static readonly DependencyProperty ItemsCountTextProperty =
            DependencyProperty.Register("ItemsCountText", typeof(string), typeof(FourByTwoGrid), new PropertyMetadata(null));
       
        /// <summary>
        /// Item0 Dependency Property 
        /// </summary>
        public static readonly DependencyProperty Item0Property =
            DependencyProperty.Register("Item0", typeof(object), typeof(FourByTwoGrid), new PropertyMetadata(null));

        /// <summary>
        /// Item1 Dependency Property 
        /// </summary>
        public static readonly DependencyProperty Item1Property =
            DependencyProperty.Register("Item1", typeof(object), typeof(FourByTwoGrid), new PropertyMetadata(null));

        /// <summary>
        /// Item2 Dependency Property 
        /// </summary>
        public static readonly DependencyProperty Item2Property =
            DependencyProperty.Register("Item2", typeof(object), typeof(FourByTwoGrid), new PropertyMetadata(null));

        /// <summary>
        /// Item3 Dependency Property 
        /// </summary>
        public static readonly DependencyProperty Item3Property =
            DependencyProperty.Register("Item3", typeof(object), typeof(FourByTwoGrid), new PropertyMetadata(null));

        /// <summary>
        /// Item4 Dependency Property 
        /// </summary>
        public static readonly DependencyProperty Item4Property =
            DependencyProperty.Register("Item4", typeof(object), typeof(FourByTwoGrid), new PropertyMetadata(null));

        /// <summary>
        /// Item5 Dependency Property 
        /// </summary>
        public static readonly DependencyProperty Item5Property =
            DependencyProperty.Register("Item5", typeof(object), typeof(FourByTwoGrid), new PropertyMetadata(null));

        /// <summary>
        /// Item6 Dependency Property 
        /// </summary>
        public static readonly DependencyProperty Item6Property =
            DependencyProperty.Register("Item6", typeof(object), typeof(FourByTwoGrid), new PropertyMetadata(null));

        /// <summary>
        /// Item7 Dependency Property 
        /// </summary>
        public static readonly DependencyProperty Item7Property =
            DependencyProperty.Register("Item7", typeof(object), typeof(FourByTwoGrid), new PropertyMetadata(null));

        /// <summary>
        /// OverflowPageTitle Dependency Property 
        /// </summary>
        public static readonly DependencyProperty OverflowPageTitleProperty =
            DependencyProperty.Register("OverflowPageTitle", typeof(string), typeof(FourByTwoGrid), new PropertyMetadata("Set overflow title"));

        /// <summary>
        /// Overflow Page Title Key Dependency Property 
        /// </summary>
        public static readonly DependencyProperty OverflowPageTitleKeyProperty =
            DependencyProperty.Register("OverflowPageTitleKey", typeof(string), typeof(FourByTwoGrid), new PropertyMetadata(null, OverflowPageTitleKeyPropertyChanged));

        // Hooking Loaded and GotFocus here makes the focus save and restore work without any setup
        // by the page.
        public FourByTwoGrid()
        {
            this.DefaultStyleKey = typeof(FourByTwoGrid);
            this.Loaded += FourByTwoGrid_Loaded;
            this.GotFocus += FourByTwoGrid_GotFocus;
        }

        // MvvmLight's Register overload with true also delivers message types derived from
        // NavigatingMessage.
        private void FourByTwoGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Register for the NavigatingMessage to save the last focused button before navigating.
            Messenger.Default.Register<NavigatingMessage>(
                this,
                true,
                OnNavigatingMessage);
        }

        // Acts on the first navigation after a Loaded event, then unregisters itself. It records
        // which child holds focus so that the index can be restored when focus returns to the
        // grid.
        private void OnNavigatingMessage(NavigatingMessage navigatingMessage)
        {
            Messenger.Default.Unregister<NavigatingMessage>(
                this,
                OnNavigatingMessage);

            SaveFocusIndex();
        }

        private void FourByTwoGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            // Restore is chosen when the grid itself is the focused element or focus is not yet
            // inside it. When focus lands on a child Button instead, that child's index is
            // recorded.
            if (FocusManager.GetFocusedElement() == this ||
                !FocusHelper.ContainsFocus(this))
            {
                // When we get focus move focus to the ContentControl child,
                // the one saved in the SetFocusIndex property.
                SetFocusOnChildControl();
            }
            else if (e.OriginalSource is Button)
            {
                // Save the one in the GamePadFocusManager.
                SaveFocusIndex();
            }
        }

        // A negative stored index is clamped to 0, so it selects the first ContentControl
        // descendant.
        private void SetFocusOnChildControl()
        {
            // Get the focus index from the GamePadFocusManager.
            var focusIndex = Math.Max(0, GamePadFocusManager.GetFocusIndex(this));
            var contentControls = this.FindChildrenOfType<ContentControl>().ToList();
            // The children are listed now, but the move runs later and first checks that focus is
            // still inside the grid, so a focus change made in the meantime is not overridden. For
            // example, a stored index of 5 with three children focuses child 0.
            DispatcherHelper.BeginInvokeAtEndOfUiQueue(() =>
            {
                // Moving focus is deferred to the end of the UI queue.
                if (FocusHelper.ContainsFocus(this) && contentControls.Any())
                {
                    // A stored index past the ContentControl children there are now falls back to
                    // the first one.
                    GamePadFocusManager.FocusOn(contentControls[focusIndex < contentControls.Count ? focusIndex : 0]);
                }
            });
        }

        // Stores the position of the first ContentControl descendant that contains focus, using
        // the same FindChildrenOfType order that SetFocusOnChildControl indexes into. If no child
        // holds focus, the stored index is left unchanged.
        private void SaveFocusIndex()
        {
            var contentControls = this.FindChildrenOfType<ContentControl>().ToList();
            for (var i = 0; i < contentControls.Count; ++i)
            {
                if (FocusHelper.ContainsFocus(contentControls[i]))
                {
                    // Save the one in the GamePadFocusManager.
                    GamePadFocusManager.SetFocusIndex(this, i);
                    break;
                }
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            button0 = this.GetTemplateChild("btn0") as Control;
            button7 = this.GetTemplateChild("btn7") as Control;
            // Handlers are attached each time a template is applied.
            if (button7 != null)
            {
                button7.GotFocus += Button7GotFocus;
            }
            moreButton = this.GetTemplateChild("btnMore") as ButtonBase;
            if (moreButton != null)
            {
                moreButton.Click += MoreButtonClick;
            }

            AttemptToBuildGridUi(); // in case the ItemsSource and ItemTemplate were set before the control was loaded.
        }

        // Repeats the visibility rule, so a click does nothing unless at least nine items exist.
        // The overflow page receives the full list, including the first eight items.
        private void MoreButtonClick(object sender, RoutedEventArgs e)
        {
            if (ShouldMoreButtonBeVisible && (moreButton != null))
            {
                var data = new MorePageData { MoreOverflowTitle = OverflowPageTitle, List = ItemsSource };
                Messenger.Default.Send(new NavigateToMessage(Pages.MoreOverflowPage, data));
            }
        }

        // Skips the eighth slot as a stopping point when more items exist. With eight or fewer
        // items, the eighth slot keeps focus.
        private void Button7GotFocus(object sender, RoutedEventArgs e)
        {
            if (FocusHelper.ContainsFocus(this) && ShouldMoreButtonBeVisible && (moreButton != null))
            {
                moreButton.Focus();
            }
        }

        public IList ItemsSource
        {
            get { return GetValue(ItemsSourceProperty) as IList; }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        // Runs only when a different list is assigned; adding items to or removing items from the
        // same list does not call it.
        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as FourByTwoGrid;
            if (control != null)
            {
                control.AttemptToBuildGridUi();
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return GetValue(ItemTemplateProperty) as DataTemplate; }
            set
            {
                SetValue(ItemTemplateProperty, value);
            }
        }

        private static void OnItemTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as FourByTwoGrid;
            if (control != null)
            {
                control.AttemptToBuildGridUi();
            }
        }

        // With 3 items, slots 0–2 go to Visible and lastVisibleItemIndex ends at 3, so slots 3–7
        // go to NotVisible. A null or empty list leaves lastVisibleItemIndex at 0, and all eight
        // slots are hidden.
        private void UpdateVisualState()
        {
            var lastVisibleItemIndex = 0;

            if (ItemsSource != null)
            {
                for (var i = 0; i < ItemsSource.Count && i < 8; ++i)
                {
                    lastVisibleItemIndex = i + 1;
                    VisualStateManager.GoToState(this, "Button" + i + "Visible", false);
                }
            }

            // Starts where the first loop stopped, so each slot gets exactly one of its two
            // states.
            for (var i = lastVisibleItemIndex; i < 8; ++i)
            {
                VisualStateManager.GoToState(this, "Button" + i + "NotVisible", false);
            }

            // The more button's state follows the same rule as its click and focus handlers.
            if (ShouldMoreButtonBeVisible)
            {
                VisualStateManager.GoToState(this, "MoreButtonVisible", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "MoreButtonNotVisible", false);
            }
        }

        // Called from OnApplyTemplate and from both property callbacks. Running it again from
        // OnApplyTemplate sets the states once the template exists, even if the properties were
        // assigned earlier.
        private void AttemptToBuildGridUi()
        {
            UpdateVisualState();
            UpdateItemsSourceBindings();
        }

        // A slot property is written only when the list entry is not Equals to its current value,
        // which avoids needless change notifications. Slots at or past the list's count keep their
        // old values, and the visual states hide those slots. A null list returns before anything
        // is written, so ItemsCountText also keeps its old value.
        private void UpdateItemsSourceBindings()
        {
            if (ItemsSource == null)
            {
                return;
            }

            if (ItemsSource.Count > 0 && !ItemsSource[0].Equals(Item0))
            {
                Item0 = ItemsSource[0];
            }
            if (ItemsSource.Count > 1 && !ItemsSource[1].Equals(Item1))
            {
                Item1 = ItemsSource[1];
            }
            if (ItemsSource.Count > 2 && !ItemsSource[2].Equals(Item2))
            {
                Item2 = ItemsSource[2];
            }
            if (ItemsSource.Count > 3 && !ItemsSource[3].Equals(Item3))
            {
                Item3 = ItemsSource[3];
            }
            if (ItemsSource.Count > 4 && !ItemsSource[4].Equals(Item4))
            {
                Item4 = ItemsSource[4];
            }
            if (ItemsSource.Count > 5 && !ItemsSource[5].Equals(Item5))
            {
                Item5 = ItemsSource[5];
            }
            if (ItemsSource.Count > 6 && !ItemsSource[6].Equals(Item6))
            {
                Item6 = ItemsSource[6];
            }
            if (ItemsSource.Count > 7 && !ItemsSource[7].Equals(Item7))
            {
                Item7 = ItemsSource[7];
            }
            // Reports the full count, including any items beyond the eighth that only the overflow
            // page shows.
            ItemsCountText = ItemsSource.Count.ToString(CultureInfo.InvariantCulture);
        }

        // Within this class, only UpdateItemsSourceBindings writes this value, as the list's total
        // count.
        public string ItemsCountText
        {
            get { return GetValue(ItemsCountTextProperty) as string; }
            set { SetValue(ItemsCountTextProperty, value); }
        }

        // Item0–Item7 are the per-slot values for the template to bind to. Within this class, only
        // UpdateItemsSourceBindings writes them, each from the list entry with the same index.
        public object Item0
        {
            get { return GetValue(Item0Property); }
            set { SetValue(Item0Property, value); }
        }
        public object Item1
        {
            get { return GetValue(Item1Property); }
            set { SetValue(Item1Property, value); }
        }
        public object Item2
        {
            get { return GetValue(Item2Property); }
            set { SetValue(Item2Property, value); }
        }
        public object Item3
        {
            get { return GetValue(Item3Property); }
            set { SetValue(Item3Property, value); }
        }
        public object Item4
        {
            get { return GetValue(Item4Property); }
            set { SetValue(Item4Property, value); }
        }
        public object Item5
        {
            get { return GetValue(Item5Property); }
            set { SetValue(Item5Property, value); }
        }
        public object Item6
        {
            get { return GetValue(Item6Property); }
            set { SetValue(Item6Property, value); }
        }
        public object Item7
        {
            get { return GetValue(Item7Property); }
            set { SetValue(Item7Property, value); }
        }

        // True only with nine or more items, because the eight slots already show the first eight.
        // A null list counts as none.
        private bool ShouldMoreButtonBeVisible
        {
            get
            {
                if (ItemsSource == null)
                {
                    return false;
                }
                return ItemsSource.Count > 8;
            }
        }

        public string OverflowPageTitle
        {
            get
            {
                return GetValue(OverflowPageTitleProperty) as string;
            }
            set
            {
                SetValue(OverflowPageTitleProperty, value);
            }
        }
        // Setting a key replaces OverflowPageTitle with the localized string. A later direct set
        // of OverflowPageTitle overrides it until the key changes again.
        public string OverflowPageTitleKey
        {
            get { return (string)GetValue(OverflowPageTitleKeyProperty); }
            set { SetValue(OverflowPageTitleKeyProperty, value); }
        }

        // Replaces the default title, or any title set before, whenever the key changes.
        private static void OverflowPageTitleKeyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as FourByTwoGrid;
            if (control != null)
            {
                // Update the title from the title key property.
                control.OverflowPageTitle = Localization.GetByLocalizationKey(e.NewValue as string);
            }
        }
    }
}
