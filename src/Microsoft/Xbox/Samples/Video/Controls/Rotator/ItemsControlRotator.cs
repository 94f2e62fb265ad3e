using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Xbox.Controls;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Controls.GamePad;
using Microsoft.Xbox.Samples.Video.Controls.Vui;

namespace Microsoft.Xbox.Samples.Video.Controls.Rotator
{
    [TemplatePart(Name = TransitionControlName, Type = typeof(TransitioningContentControl))]
    [TemplatePart(Name = EmptyMessageTextBlockName, Type = typeof(TextBlock))]
    [TemplateVisualState(Name = "CustomUnfocused", GroupName = "CustomFocusStates")]
    [TemplateVisualState(Name = "CustomFocused", GroupName = "CustomFocusStates")]
    public class ItemsControlRotator : Control, IVuiElementHost
    {
       
        #region Private Members
        private const string TransitionControlName = "TransitionControl";
        private const string EmptyMessageTextBlockName = "EmptyMessageTextBlock";
        private const double RotationDelayInMilliseconds = 250;
        private const double RightStickNavigationThreshold = .8;
        private TextBlock emptyMessageTextBlock;
        private bool isRebuildPending;
        private DispatcherTimer SelectedItemNavigationDelayTimer { get; set; }
        #endregion //Private Members

        #region public Properties
        /// <summary>
        ///  Gets or sets the Selected Index.
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>
        /// Identifies the SelectedIndex dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(ItemsControlRotator), new PropertyMetadata(0, OnSelectedIndexPropertyChanged));

        /// <summary>
        /// Method which detects change on the SelectedIndex and then sets the SelectedItemIndicator appropriately.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnSelectedIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The container is rebuilt only once both a template and a source exist. Earlier index
            // changes just store the value.
            ItemsControlRotator ItemsRotatorControl = d as ItemsControlRotator;
            if (ItemsRotatorControl != null && ItemsRotatorControl.ItemTemplate != null && ItemsRotatorControl.ItemsSource != null)
            {
                ItemsRotatorControl.ChangeSelectedContainer();
            }

        }

        /// <summary>
        ///  Gets or sets the Empty Message Text. This property is used when there is no selected item to display.
        /// </summary>
        public string EmptyMessageText
        {
            get { return (string)GetValue(EmptyMessageTextProperty); }
            set { SetValue(EmptyMessageTextProperty, value); }
        }

        /// <summary>
        /// Identifies the EmptyMessageText dependeny property
        /// </summary>
        public static readonly DependencyProperty EmptyMessageTextProperty = DependencyProperty.Register("EmptyMessageText", typeof(string), typeof(ItemsControlRotator), null);

        /// <summary>
        ///  Gets or sets the Empty Message Key. This property is used when there is no selected item to display.
        /// </summary>
        public string EmptyMessageKey
        {
            get { return (string)GetValue(EmptyMessageKeyProperty); }
            set { SetValue(EmptyMessageKeyProperty, value); }
        }

        /// <summary>
        /// Identifies the EmptyMessageKey dependeny property
        /// </summary>
        public static readonly DependencyProperty EmptyMessageKeyProperty = DependencyProperty.Register("EmptyMessageKey", typeof(string), typeof(ItemsControlRotator), null);

        /// <summary>
        /// Gets or sets the ItemTemplate used to create the View of available selection options
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get { return GetValue(ItemTemplateProperty) as DataTemplate; }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// Identifies the ItemTemplate dependecy property.
        /// </summary>
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ItemsControlRotator), new PropertyMetadata(null, OnItemTemplatePropertyChanged));

        private static void OnItemTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsControlRotator ItemsRotatorControl = d as ItemsControlRotator;
            DataTemplate NewTemplate = e.NewValue as DataTemplate;
            if (ItemsRotatorControl != null && NewTemplate != null)
                ItemsRotatorControl.InitializeAnimation();
        }


        /// <summary>
        /// Gets the View of the Selected Option
        /// </summary>
        public object SelectedContainer
        {
            get { return GetValue(SelectedContainerProperty); }
            set { SetValue(SelectedContainerProperty, value); }
        }

        /// <summary>
        /// Identifies the SelectedContainer dependecy property.
        /// </summary>
        public static readonly DependencyProperty SelectedContainerProperty = DependencyProperty.Register("SelectedContainer", typeof(object), typeof(ItemsControlRotator), new PropertyMetadata(null, OnSelectedContainerPropertyChanged));


        private static void OnSelectedContainerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsControlRotator ItemsRotatorControl = d as ItemsControlRotator;
            object newValue = e.NewValue;
            // A null container leaves the indicators unchanged.
            if (ItemsRotatorControl != null && newValue != null)
            {
                ItemsRotatorControl.SetSelectedStateItem();
            }
        }

        private void InitializeAnimation()
        {
            // The rebuild is put off while the user has focus or voice listening is active, so a
            // new source or template never resets the item the user is looking at or speaking to.
            // It stays pending until focus leaves, the stick moves or the next rotation step.
            isRebuildPending = true;
            if (ItemsSource == null || ItemTemplate == null || HasFocus || VuiBar.Current.IsActiveListening)
                return;

            isRebuildPending = false;

            // One indicator is made per item, so AllStates holds the same count as ItemsSource at
            // the time of the rebuild.
            AllStates = ItemsSource.Cast<object>().Select(item => new SelectedItemIndicator()).ToList();

            // Assigning 0 only fires the change callback when the index was not already 0. The
            // explicit call below makes sure a container is built either way.
            SelectedIndex = 0;
            if (AllStates.Count > 0)
                ((SelectedItemIndicator)AllStates[0]).IsSelected = true;


            ChangeSelectedContainer();
        }

        private void ChangeSelectedContainer()
        {
            // An empty or null source clears the container, and that in turn shows the empty
            // message.
            if (ItemsSource != null && ItemsSource.Count > 0)
            {
                // A fresh visual tree is created from the template on every index change and bound
                // to the item at SelectedIndex. SelectedIndex must lie in [0, Count).
                var currentItemContainer = (FrameworkElement)ItemTemplate.LoadContent();
                if (currentItemContainer != null)
                {
                    currentItemContainer.DataContext = ItemsSource[SelectedIndex];
                    SelectedContainer = currentItemContainer;
                }
            }
            else 
            {
                SelectedContainer = null;
            }

            // The control is disabled while nothing is shown, so an empty rotator cannot hold
            // focus or react to input.
            IsEnabled = SelectedContainer != null;

            if (emptyMessageTextBlock != null)
            {
                // The empty message is toggled only after the template has been applied. Before
                // that, the text block is null.
                emptyMessageTextBlock.Visibility = SelectedContainer == null ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void SetSelectedStateItem()
        {

            // All indicators are cleared first so exactly one is marked selected. That indicator
            // is found by SelectedIndex, so the index must be within AllStates.
            if (AllStates != null && AllStates.Count > 0)
            {
                foreach (SelectedItemIndicator state in AllStates)
                {
                    state.IsSelected = false;
                }
                SelectedItemIndicator indicator = AllStates[SelectedIndex] as SelectedItemIndicator;
                if (indicator != null)
                {
                    indicator.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the ItemsSource of the control
        /// </summary>
        public IList ItemsSource
        {
            get { return GetValue(ItemsSourceProperty) as IList; }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Identifies the ItemsSource dependecy property.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IList), typeof(ItemsControlRotator), new PropertyMetadata(null, OnItemsSourcePropertyChanged));

        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsControlRotator ItemsRotatorControl = d as ItemsControlRotator;
            IList NewitemsSource = e.NewValue as IList;
            if (ItemsRotatorControl != null && NewitemsSource != null)
                ItemsRotatorControl.InitializeAnimation();
        }

        /// <summary>
        /// Gets or sets the collection of selection indicators, one for each item of the ItemsSource
        /// </summary>
        public IList AllStates
        {
            get { return GetValue(AllStatesProperty) as IList; }
            set { SetValue(AllStatesProperty, value); }
        }

        /// <summary>
        /// Identifies the AllStates dependecy property.
        /// </summary>
        public static readonly DependencyProperty AllStatesProperty = DependencyProperty.Register("AllStates", typeof(IList), typeof(ItemsControlRotator), new PropertyMetadata(null, OnAllStatesPropertyChanged));

        private static void OnAllStatesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ItemsControlRotator ItemsRotatorControl = d as ItemsControlRotator;
            IList NewAllstates = e.NewValue as IList;
            if (ItemsRotatorControl != null)
            {
            }

        }

        private DispatcherTimer RotationTimer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this control has user's Focus.
        /// </summary>
        public bool HasFocus
        {
            get { return (bool)GetValue(HasFocusProperty); }
            set { SetValue(HasFocusProperty, value); }
        }

        /// <summary>
        /// Identifies the HasFocus dependency property.
        /// </summary>
        public static readonly DependencyProperty HasFocusProperty = DependencyProperty.Register("HasFocus", typeof(bool), typeof(ItemsControlRotator), new PropertyMetadata(false, OnHasFocusPropertyChanged));

        private static void OnHasFocusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rotatorControl = d as ItemsControlRotator;
            bool hasFocus = (bool)e.NewValue;

            if (rotatorControl == null)
            {
                return;
            }

            // Focus pauses automatic rotation and losing focus resumes it, so the item does not
            // move while the user is interacting with it.
            if (hasFocus)
                rotatorControl.StopRotation();
            else
            {
                if (rotatorControl.isRebuildPending)
                    rotatorControl.InitializeAnimation();
                rotatorControl.StartRotation();
            }
        }
        #endregion //Public Properties

        public virtual bool IsElementVuiActive(DependencyObject element, IList<DependencyObject> parentPath, int iHost)
        {
            DependencyObject dpAsset = this.SelectedContainer as DependencyObject;
            // The control counts as voice-active only when the element's parent path contains the
            // container currently shown, so only the visible item is reachable by voice.
            return dpAsset != null && VuiManager.ParentPathContainsObject(parentPath, dpAsset, 0, iHost);
        }

        #region Events and Event Handlers 
        /// <summary>
        /// Constructor sets the default style key and attaches all event handlers.
        /// </summary>
        public ItemsControlRotator()
        {
            DefaultStyleKey = typeof(ItemsControlRotator);
            Loaded += ItemsControlRotator_Loaded;
            Unloaded += ItemsControlRotator_Unloaded;

            // The thumbstick handler is attached once here. After that it is removed and re-added
            // only by the navigation delay logic.
            GamePadThumbStickMoved += ItemsControlRotator_GamePadThumbStickMoved;

            // This timer acts as a one-shot cool-down. It stays idle until a stick move starts it
            // and stops itself on its first tick.
            SelectedItemNavigationDelayTimer = DispatcherTimerHelper.RepeatEvery(TimeSpan.FromMilliseconds(RotationDelayInMilliseconds),
                () =>
                {
                    // The timer is stopped before the handler is re-added, so each stick move
                    // leads to exactly one re-subscription. Without the stop, the handler would be
                    // added again on every tick and one push would step several items.
                    SelectedItemNavigationDelayTimer.Stop();
                    GamePadThumbStickMoved += ItemsControlRotator_GamePadThumbStickMoved;
                }
            , true);


        }

        private void ItemsControlRotator_GamePadThumbStickMoved(object sender, GamePadThumbStickMovedEventArgs e)
        {
            if (e.Side == GamePadSide.Right)
            {
                // Only pushes beyond ±0.8 on the X axis count. Smaller deflections are ignored, so
                // resting drift on the stick never changes the item.
                if (e.XPosition < -RightStickNavigationThreshold || e.XPosition > RightStickNavigationThreshold)
                {
                    // Only move to next item when not already moving (event may trigger again if user holds down right analog stick).
                    if (SelectedItemNavigationDelayTimer != null && SelectedItemNavigationDelayTimer.IsEnabled)
                    {
                        return;
                    }
  
                    // Unsubscribing stops any further stick events from reaching this handler
                    // until the delay timer fires and re-adds it. Holding the stick therefore
                    // moves only one item per 250 ms.
                    GamePadThumbStickMoved -= ItemsControlRotator_GamePadThumbStickMoved;
                    if (SelectedItemNavigationDelayTimer != null)
                    {
                        SelectedItemNavigationDelayTimer.Start();
                    }

                    // A push leaves the item the user was on, so a rebuild put off while focused
                    // runs first and the push moves within the new source.
                    if (isRebuildPending)
                    {
                        HasFocus = false;
                    }

                    // A positive X (stick right) raises the index and a negative X lowers it, both
                    // wrapping. With 3 items, pushing right from index 2 gives 0, and pushing left
                    // from 0 gives 2.
                    if (e.XPosition > RightStickNavigationThreshold)
                    {
                        MoveSelectedItemNext();
                    }
                    else if (e.XPosition < -RightStickNavigationThreshold)
                    {
                        MoveSelectedItemPrevious();
                    }

                    // Focusing the control re-runs the focus handlers, so the newly shown
                    // container becomes the voice and gamepad target.
                    Focus(); // updates Vui based on new focused asset
                }
            }
        }

        private void MoveSelectedItemNext()
        {
            // This wraps forward: the last index goes back to 0, anything else goes up by one.
            if (SelectedIndex < ItemsSource.Count - 1)
            {
                SelectedIndex += 1;
            }
            else
            {
                SelectedIndex = 0;
            }
        }

        private void MoveSelectedItemPrevious()
        {
            // This wraps backward: index 0 goes to the last item, Count - 1, anything else goes
            // down by one.
            if (SelectedIndex == 0)
            {
                SelectedIndex = ItemsSource.Count - 1;
            }
            else
            {
                SelectedIndex -= 1;
            }
        }

        /// <summary>
        /// Called when the template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            emptyMessageTextBlock = GetTemplateChild(EmptyMessageTextBlockName) as TextBlock;
        }

        /// <summary>
        /// Called when user loads the page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemsControlRotator_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus handlers are attached on Loaded and detached on Unloaded, so loading the page
            // again does not subscribe them twice.
            GotFocus += ItemsRotator_GotFocus;
            LostFocus += ItemsRotator_LostFocus;
        }

        /// <summary>
        /// Called when user unloads the page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemsControlRotator_Unloaded(object sender, RoutedEventArgs e)
        {
            GotFocus -= ItemsRotator_GotFocus;
            LostFocus -= ItemsRotator_LostFocus;
            // The rotation timer is discarded on unload. StartRotation creates a new one the next
            // time focus is lost.
            if (RotationTimer != null)
            {
                RotationTimer.Stop();
                RotationTimer = null;
            }
        }

        /// <summary>
        /// Called when the control gets user's focus.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemsRotator_GotFocus(object sender, RoutedEventArgs e)
        {
            HasFocus = true;
            var element = this.SelectedContainer as FrameworkElement;
            if (element != null)
            {
                // Focus is passed down to the shown container so gamepad input reaches the item
                // itself.
                GamePadFocusManager.FocusOn(element);
            }

            VisualStateManager.GoToState(this, "CustomFocused", true);
        }

        /// <summary>
        /// Called when the control loses user's focus.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemsRotator_LostFocus(object sender, RoutedEventArgs e)
        {
            HasFocus = false;
            VisualStateManager.GoToState(this, "CustomUnfocused", true);
        }

        public void StopRotation()
        { 
            if (RotationTimer != null)
            {
                RotationTimer.Stop();
            }
        }

        public void StartRotation()
        {
            if (RotationTimer == null)
            {
                // The rotation timer is created lazily and only once per load. Later calls only
                // restart it.
                RotationTimer = DispatcherTimerHelper.RepeatEvery(TimeSpan.FromSeconds(5), () =>
                {
                    // Automatic advancing is suspended while voice listening is active, so the
                    // item being spoken to stays on screen.
                    if (!VuiBar.Current.IsActiveListening)
                    {
                        // A rebuild put off while listening shows the new source from its start.
                        if (isRebuildPending)
                        {
                            InitializeAnimation();
                        }
                        else if (ItemsSource != null)
                        {
                            // This forward wrap matches a rightward stick push: 0 → 1 → … → Count
                            // - 1 → 0, every 5 seconds.
                            if (SelectedIndex < this.ItemsSource.Count - 1)
                            {
                                SelectedIndex += 1;
                            }
                            else
                            {
                                SelectedIndex = 0;
                            }

                            // When rotation advances while the control is focused, focus must
                            // follow the newly built container.
                            if (HasFocus)
                            {
                                // Focusing is queued to the end of the UI queue so the container
                                // set by the index change has been placed in the tree first.
                                DispatcherHelper.BeginInvokeAtEndOfUiQueue(() =>
                                {
                                    GamePadFocusManager.FocusOn(SelectedContainer as FrameworkElement);
                                });
                            }
                        }
                    }
                }, false
                );
            }

            // Start is called every time, so this also resumes a timer that StopRotation paused.
            RotationTimer.Start();
        }
        #endregion //Events and Event Handlers
    }
}
