/*
 * Shows the first five entries of an item list in five fixed slots (Item0 to Item4), plus a "more"
 * button when the list has more than five entries. Changes to ItemsSource or ItemTemplate, and
 * applying the template, all run AttemptToBuildGridUi. That call sets each slot's visual state,
 * copies the list entries into the slot properties and writes the total count as text. The more
 * button sends a navigation message carrying the overflow title and the whole list. Focus is
 * remembered as the index of the focused ContentControl when a navigation message arrives, and
 * restored when the grid is focused again.
 */
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Globalization;
using Microsoft.Xbox.Samples.Video.Controls.GamePad;
using System.Collections;

namespace Microsoft.Xbox.Samples.Video.Controls.GridLayout
{
    /// <summary>
    /// Each slot 0 to 4 has its own Visible/NotVisible state group. UpdateVisualState builds the
    /// state names as "Button" + index + "Visible" or "NotVisible", so these names must match that
    /// pattern.
    /// </summary>
    [TemplateVisualState(Name = "MoreButtonVisible", GroupName = "MoreButtonStates")]
    [TemplateVisualState(Name = "MoreButtonNotVisible", GroupName = "MoreButtonStates")]
    [TemplateVisualState(Name = "Button1Visible", GroupName = "Button1States")]
    [TemplateVisualState(Name = "Button1NotVisible", GroupName = "Button1States")]
    [TemplateVisualState(Name = "Button2Visible", GroupName = "Button2States")]
    [TemplateVisualState(Name = "Button2NotVisible", GroupName = "Button2States")]
    [TemplateVisualState(Name = "Button0Visible", GroupName = "Button0States")]
    [TemplateVisualState(Name = "Button3Visible", GroupName = "Button3States")]
    [TemplateVisualState(Name = "Button3NotVisible", GroupName = "Button3States")]
    [TemplateVisualState(Name = "Button4Visible", GroupName = "Button4States")]
    [TemplateVisualState(Name = "Button4NotVisible", GroupName = "Button4States")]
    [TemplatePart(Name = "btn0", Type = typeof(Control))]
    [TemplatePart(Name = "btn4", Type = typeof(Control))]
    [TemplatePart(Name = "btnMore", Type = typeof(Control))]
    [TemplateVisualState(Name = "Button0NotVisible", GroupName = "Button0States")]
    public class LargeAndTwoByTwoGrid : Control
    {
        /// <summary>
        /// Template parts. They are null when the template lacks them, and every use checks for
        /// that.
        /// </summary>
        private Control button0;
        private Control button4;
        private ButtonBase moreButton;

        /// <summary>
        /// Any change runs AttemptToBuildGridUi, so replacing the list rebuilds slots, states and
        /// count.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IList), typeof(LargeAndTwoByTwoGrid), new PropertyMetadata(null, OnItemsSourcePropertyChanged));

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(LargeAndTwoByTwoGrid), new PropertyMetadata(null, OnItemTemplatePropertyChanged));

        /// <summary>
        /// Set from code to the full list count, even when more than five items exist.
        /// </summary>
        public static readonly DependencyProperty ItemsCountTextProperty =
            DependencyProperty.Register("ItemsCountText", typeof(string), typeof(LargeAndTwoByTwoGrid), new PropertyMetadata(null));

        /// <summary>
        /// Item0 to Item4 hold the list entries at indexes 0 to 4, assigned by
        /// UpdateItemsSourceBindings.
        /// </summary>
        public static readonly DependencyProperty Item0Property =
            DependencyProperty.Register("Item0", typeof(object), typeof(LargeAndTwoByTwoGrid), new PropertyMetadata(null));

        public static readonly DependencyProperty Item1Property =
            DependencyProperty.Register("Item1", typeof(object), typeof(LargeAndTwoByTwoGrid), new PropertyMetadata(null));

        public static readonly DependencyProperty Item2Property =
            DependencyProperty.Register("Item2", typeof(object), typeof(LargeAndTwoByTwoGrid), new PropertyMetadata(null));

        public static readonly DependencyProperty Item3Property =
            DependencyProperty.Register("Item3", typeof(object), typeof(LargeAndTwoByTwoGrid), new PropertyMetadata(null));

        public static readonly DependencyProperty Item4Property =
            DependencyProperty.Register("Item4", typeof(object), typeof(LargeAndTwoByTwoGrid), new PropertyMetadata(null));

        /// <summary>
        /// Keeps this default text until a title or a title key is set. This is the title sent to
        /// the overflow page.
        /// </summary>
        public static readonly DependencyProperty OverflowPageTitleProperty =
            DependencyProperty.Register("OverflowPageTitle", typeof(string), typeof(LargeAndTwoByTwoGrid), new PropertyMetadata("Set overflow title"));

        /// <summary>
        /// Setting a key replaces OverflowPageTitle with the localized string for that key.
        /// </summary>
        public static readonly DependencyProperty OverflowPageTitleKeyProperty =
            DependencyProperty.Register("OverflowPageTitleKey", typeof(string), typeof(LargeAndTwoByTwoGrid), new PropertyMetadata(null, OverflowPageTitleKeyPropertyChanged));

        public LargeAndTwoByTwoGrid()
        {
            // Makes the control use the default style registered for this type.
            this.DefaultStyleKey = typeof(LargeAndTwoByTwoGrid);

            this.Loaded += this.LargeAndTwoByTwoGrid_Loaded;
            this.GotFocus += this.LargeAndTwoByTwoGrid_GotFocus;
        }

        #region NavigatingMessage
        private void LargeAndTwoByTwoGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing true also delivers messages of types derived from NavigatingMessage.
            // Registration happens on every Loaded, which pairs with the unregister done when a
            // message arrives.
            Messenger.Default.Register<NavigatingMessage>(this, true, this.OnNavigatingMessage);
        }

        private void OnNavigatingMessage(NavigatingMessage navigatingMessage)
        {
            // Unregisters first, so each load records the focus index once, on the first
            // navigation after it.
            Messenger.Default.Unregister<NavigatingMessage>(this, this.OnNavigatingMessage);

            this.SaveFocusIndex();
        }
        #endregion

        #region Focus Management
        private void LargeAndTwoByTwoGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            // Redirects focus when the grid itself took focus, or when the helper finds no focus
            // inside the grid, so focus ends up on a tile.
            if (FocusManager.GetFocusedElement() == this
                || !FocusHelper.ContainsFocus(this))
            {
                this.SetFocusOnChildControl();
            }
        }

        private void SaveFocusIndex()
        {
            // Indexes follow the order FindChildrenOfType returns. SetFocusOnChildControl uses the
            // same order to map the index back to a control.
            var contentControls = this.FindChildrenOfType<ContentControl>().ToList();
            for (var i = 0; i < contentControls.Count; i++)
            {
                if (contentControls[i].ContainsFocus())
                {
                    // Only the first control holding focus is recorded. If none holds focus, the
                    // previously stored index stays.
                    GamePadFocusManager.SetFocusIndex(this, i);
                    break;
                }
            }
        }

        private void SetFocusOnChildControl()
        {
            // A negative stored index is clamped to 0, and one past the controls there are when
            // the action runs falls back to 0, so focus falls on the first tile.
            var focusIndex = Math.Max(0, GamePadFocusManager.GetFocusIndex(this));
            var contentControls = this.FindChildrenOfType<ContentControl>().ToList();

            // Focusing is deferred to the end of the UI queue. The list is captured now, but focus
            // is applied only if focus is still inside the grid then. Example: stored index 3 with
            // four tiles focuses the fourth tile; index 6 with four tiles focuses the first.
            DispatcherHelper.BeginInvokeAtEndOfUiQueue(() =>
            {
                if (this.ContainsFocus() 
                    && contentControls.Any())
                {
                    GamePadFocusManager.FocusOn(contentControls[focusIndex < contentControls.Count ? focusIndex : 0]);
                }
            });
        }
        #endregion

        #region Events Handling
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // When the grid itself holds focus as the template is applied, focus moves to slot 0.
            this.button0 = GetTemplateChild("btn0") as Control;
            if (this.button0 != null 
                && FocusManager.GetFocusedElement() == this)
            {
                this.button0.Focus();
            }

            this.button4 = GetTemplateChild("btn4") as Control;
            if (this.button4 != null)
            {
                // Used to pass focus from slot 4 on to the more button.
                this.button4.GotFocus += this.Button4GotFocus;
            }

            this.moreButton = GetTemplateChild("btnMore") as ButtonBase;
            if (this.moreButton != null)
            {
                this.moreButton.Click += this.MoreButtonClick;
            }

            // If the ItemsSource property bound before the PART are defined then
            // we will not be able to build up visuals. We should trigger another
            // call here from OnApplyTemplate so that UI gets rebuilt once the PART
            // is ready to go.

            this.AttemptToBuildGridUi();
        }

        /// <summary>
        /// Does nothing unless the list has more than five entries.
        /// </summary>
        private void MoreButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.ShouldMoreButtonBeVisible && this.moreButton != null)
            {
                // Sends the whole ItemsSource, not only the entries past the fifth, together with
                // the current OverflowPageTitle.
                Messenger.Default.Send(new NavigateToMessage(
                    Pages.MoreOverflowPage,
                    new MorePageData()
                    {
                        MoreOverflowTitle = this.OverflowPageTitle,
                        List = this.ItemsSource
                    }));
            }
        }

        /// <summary>
        /// When the list overflows and focus reaches slot 4 inside the grid, focus moves on to the
        /// more button.
        /// </summary>
        private void Button4GotFocus(object sender, RoutedEventArgs e)
        {
            if (FocusHelper.ContainsFocus(this)
                && this.ShouldMoreButtonBeVisible 
                && this.moreButton != null)
            {
                this.moreButton.Focus();
            }
        }
        #endregion

        public IList ItemsSource
        {
            get { return GetValue(ItemsSourceProperty) as IList; }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as LargeAndTwoByTwoGrid;
            if (control != null)
            {
                control.AttemptToBuildGridUi();
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return GetValue(ItemTemplateProperty) as DataTemplate; }
            set { SetValue(ItemTemplateProperty, value); }
        }

        private static void OnItemTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as LargeAndTwoByTwoGrid;
            if (control != null)
            {
                control.AttemptToBuildGridUi();
            }
        }

        // Code-behind uses these functions to build the UI as needed when
        // the data changes.

        private void UpdateVisualState()
        {
            // Ends up as the number of visible slots, capped at 5. Example: 3 items make slots 0
            // to 2 Visible and 3 to 4 NotVisible; a null list makes all five NotVisible.
            int count = 0;

            // Update all of the visible items.
            if (this.ItemsSource != null)
            {
                for (var i = 0; i < this.ItemsSource.Count && i < 5; i++)
                {
                    count = i + 1;
                    VisualStateManager.GoToState(this, "Button" + i + "Visible", false);
                }
            }

            // Clean up any that are not implemented
            for (var i = count; i < 5; i++)
            {
                // Hides every slot from count up to 4, so shrinking a list from 5 to 2 hides slots
                // 2, 3 and 4.
                VisualStateManager.GoToState(this, "Button" + i + "NotVisible", false);
            }

            // Example: 7 items show all five slots plus the more button; exactly 5 items show all
            // slots without it.
            if (this.ShouldMoreButtonBeVisible)
            {
                VisualStateManager.GoToState(this, "MoreButtonVisible", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "MoreButtonNotVisible", false);
            }
        }

        private void AttemptToBuildGridUi()
        {
            // Visual states are set first, then the slot values and count text. Both steps read
            // the current ItemsSource.
            this.UpdateVisualState();
            this.UpdateItemsSourceBindings();
        }

        private void UpdateItemsSourceBindings()
        {
            // A null list leaves the slot properties and count text as they were; only the visual
            // states reset.
            if (this.ItemsSource == null)
            {
                return;
            }

            // A slot is assigned only when its entry differs by Equals from the current value,
            // which avoids setting the property again with the same entry. Slots at or past Count
            // keep their old values and are hidden by their NotVisible state.
            if (this.ItemsSource.Count > 0
                && !this.ItemsSource[0].Equals(this.Item0))
            {
                this.Item0 = this.ItemsSource[0];
            }

            if (this.ItemsSource.Count > 1
                && !this.ItemsSource[1].Equals(this.Item1))
            {
                this.Item1 = this.ItemsSource[1];
            }

            if (this.ItemsSource.Count > 2
                && !this.ItemsSource[2].Equals(this.Item2))
            {
                this.Item2 = this.ItemsSource[2];
            }

            if (this.ItemsSource.Count > 3
                && !this.ItemsSource[3].Equals(this.Item3))
            {
                this.Item3 = this.ItemsSource[3];
            }

            if (this.ItemsSource.Count > 4
                && !this.ItemsSource[4].Equals(this.Item4))
            {
                this.Item4 = this.ItemsSource[4];
            }

            // Invariant culture gives plain digits, for example "1234" with no group separator.
            this.ItemsCountText = this.ItemsSource.Count.ToString(CultureInfo.InvariantCulture);
        }

        public string ItemsCountText
        {
            get { return GetValue(ItemsCountTextProperty) as string; }
            set { SetValue(ItemsCountTextProperty, value); }
        }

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

        private bool ShouldMoreButtonBeVisible
        {
            get
            {
                if (ItemsSource == null)
                {
                    return false;
                }

                // Only more than five entries count as overflow, because five slots can show five
                // items.
                return this.ItemsSource.Count > 5;
            }
        }

        public string OverflowPageTitle
        {
            get { return GetValue(OverflowPageTitleProperty) as string; }
            set { SetValue(OverflowPageTitleProperty, value); }
        }

        public string OverflowPageTitleKey
        {
            get { return (string)GetValue(OverflowPageTitleKeyProperty); }
            set { SetValue(OverflowPageTitleKeyProperty, value); }
        }

        private static void OverflowPageTitleKeyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as LargeAndTwoByTwoGrid;
            if (control != null)
            {
                // The key is looked up each time it changes. A non-string value is passed as null.
                control.OverflowPageTitle = Localization.GetByLocalizationKey(e.NewValue as string);
            }
        }
    }
}
