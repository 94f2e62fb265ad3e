namespace Microsoft.Xbox.Samples.Video.Controls.GamePad
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using Common.Helpers;
    using GalaSoft.MvvmLight.Messaging;
    using Microsoft.Xbox.Controls;
    using Microsoft.Xbox.Samples.Video.Controls.GridLayout;
    using Microsoft.Xbox.Samples.Video.Controls.Rotator;
    using Microsoft.Xbox.Samples.Video.Services.Messages;

    /// <summary>
    /// Note: Xbox or Keypad events need to be on the Page level (or registered) in order to work.  For example, you can't catch Xbox or Keypad
    /// events on a Grid in XAML because GetFocusedElement() does not figure out which UIElement holds focus on a directional button click.
    /// 
    /// Keep that in mind when you are designing your sample and use a Page or define the event in a registered / controlled method.
    /// Sometimes, you can use the e.OriginalSource and if it's type of Page then you know which page on which to apply to attributes to your controls
    /// on the page.
    /// </summary>
    public class GamePadFocusManager
    {
        /// <summary>
        /// Width of the debounce window in milliseconds, compared against the time since the last
        /// accepted direction press.
        /// </summary>
        private const double NavigateBasedOnButtonThreshold = 200;

        /// <summary>
        /// Static, so the debounce window is shared by every manager instance and page, not kept
        /// per control. MinValue makes the first press always fall outside the window.
        /// </summary>
        private static DateTime navigateBasedOnButtonLastOccurred = DateTime.MinValue;
        private static bool navigateBasedOnButtonAllowOneFollowup = false;

        /// <summary>
        /// Identifies the GamepadFocusManagerInstance attached property.
        /// </summary> 
        /// <returns>GamepadFocusManagerInstanceProperty property key.</returns>
        public static readonly DependencyProperty GamepadFocusManagerInstanceProperty = DependencyProperty.RegisterAttached(
            "GamepadFocusManagerInstance",
            typeof(GamePadFocusManager),
            typeof(GamePadFocusManager),
            new PropertyMetadata(null));

        /// <summary>
        /// Gets the value of the GamepadFocusManagerInstance property of the specified object. 
        /// </summary>
        /// <param name="element">The object from which the GamepadFocusManagerInstance property value will be retrieved.</param>
        /// <returns>GamepadFocusManagerInstance property value.</returns>
        public static GamePadFocusManager GetGamepadFocusManagerInstance(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return element.GetValue(GamepadFocusManagerInstanceProperty) as GamePadFocusManager;
        }

        /// <summary>
        /// Sets the value of the GamepadFocusManagerInstance property of the specified object. 
        /// </summary>
        /// <param name="element">The object on which to set the GamepadFocusManagerInstance property value.</param>
        /// <param name="value">The value to set the GamepadFocusManagerInstance property.</param>
        public static void SetGamepadFocusManagerInstance(UIElement element, GamePadFocusManager value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(GamepadFocusManagerInstanceProperty, value);
        }

        /// <summary>
        /// Gets the object that create and manage the logic for the handling of input from the Xbox
        /// 360 controller or keyboard input. If the instance does notz exist yet, then it creates it.
        /// 
        /// Note: Normally, we try to keep something like this in our View Model, but in this case,
        ///       because the XBOX Insignia control forces all of the content controls to Focusable = false it
        ///       is difficult to route events without this arrangement.
        /// </summary>
        /// <param name="element">The object to which add or retrieve the value of GamepadFocusManagerInstance property.</param>
        /// <returns>The GamepadFocusManagerInstance property value.</returns>
        private static GamePadFocusManager GetOrCreateGamepadFocusManagerInstance(UIElement element)
        {
            // The manager is created lazily and stored on the element, so each element's event
            // handlers share one instance.
            GamePadFocusManager gamePadFocusManagerInstance = element
                .GetValue(GamepadFocusManagerInstanceProperty) as GamePadFocusManager;
            
            if (gamePadFocusManagerInstance == null)
            {
                gamePadFocusManagerInstance = new GamePadFocusManager();

                GamePadFocusManager.SetGamepadFocusManagerInstance(
                    element,
                    gamePadFocusManagerInstance);
            }

            return gamePadFocusManagerInstance;
        }

        /// <summary>
        /// Gets the StartFocusControlName property.  This dependency property
        /// indicates the control to give focus to.
        /// </summary>
        public static string GetStartFocusControlName(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return element.GetValue(StartFocusControlNameProperty) as string;
        }

        /// <summary>
        /// Sets the StartFocusControlName property.  This dependency property
        /// indicates the control to give focus to.
        /// </summary>
        public static void SetStartFocusControlName(UIElement element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(StartFocusControlNameProperty, value);
        }

        /// <summary>
        /// Is the StartFocus Xaml Attribute that is used to give a control an auto-focus when
        /// the user navigates to the page which contains the specified control.
        /// 
        /// Usage: <Button Content="Test!" GamePadFocusManager.StartFocusControlName="ButtonXyz" />
        /// </summary>
        public static readonly DependencyProperty StartFocusControlNameProperty = DependencyProperty.RegisterAttached(
            "StartFocusControlName",
            typeof(string),
            typeof(GamePadFocusManager),
            new PropertyMetadata(null));

        /// <summary>
        /// Is the GamePadRightControlName Xaml Attribute that is used to specify to the system
        /// that when someone presses the right button that we should give focus to the control they want.
        /// 
        /// Usage: <Button Content="Test!" GamePadFocusManager.GamePadRightControlName="ButtonXyz" />
        /// </summary>
        public static readonly DependencyProperty GamePadRightControlNameProperty = DependencyProperty.RegisterAttached(
            "GamePadRightControlName",
            typeof(string),
            typeof(GamePadFocusManager),
            new PropertyMetadata(null, OnGamePadKeyPropertyChanged));

        /// <summary>
        /// Gets the GamePadRightControlName property.  This dependency property
        /// indicates the control to give focus to.
        /// </summary>
        public static string GetGamePadRightControlName(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return element.GetValue(GamePadRightControlNameProperty) as string;
        }

        /// <summary>
        /// Sets the GamePadRightControlName property.  This dependency property
        /// indicates the control to give focus to.
        /// </summary>
        public static void SetGamePadRightControlName(UIElement element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(GamePadRightControlNameProperty, value);
        }

        /// <summary>
        /// Is the GamePadLeftControlName Xaml Attribute that is used to specify to the system
        /// that when someone presses the left button that we should give focus to the control they want.
        /// 
        /// Usage: <Button Content="Test!" GamePadFocusManager.GamePadLeftControlName="ButtonXyz" />
        /// </summary>
        public static readonly DependencyProperty GamePadLeftControlNameProperty = DependencyProperty.RegisterAttached(
            "GamePadLeftControlName",
            typeof(string),
            typeof(GamePadFocusManager),
            new PropertyMetadata(null, OnGamePadKeyPropertyChanged));

        /// <summary>
        /// Gets the GamePadLeftControlName property.  This dependency property
        /// indicates the control to give focus to.
        /// </summary>
        public static string GetGamePadLeftControlName(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return element.GetValue(GamePadLeftControlNameProperty) as string;
        }

        /// <summary>
        /// Sets the GamePadLeftControlName property.  This dependency property
        /// indicates the control to give focus to.
        /// </summary>
        public static void SetGamePadLeftControlName(UIElement element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(GamePadLeftControlNameProperty, value);
        }

        /// <summary>
        /// Is the GamePadUpControlName Xaml Attribute that is used to specify to the system
        /// that when someone presses the up on the d-pad that we should give focus to the control they want.
        /// 
        /// Usage: <Button Content="Test!" GamePadFocusManager.GamePadUpControlName="ButtonXyz" />
        /// </summary>
        public static readonly DependencyProperty GamePadUpControlNameProperty = DependencyProperty.RegisterAttached(
            "GamePadUpControlName",
            typeof(string),
            typeof(GamePadFocusManager),
            new PropertyMetadata(null, OnGamePadKeyPropertyChanged));

        /// <summary>
        /// Gets the GamePadUpControlName property.  This dependency property
        /// indicates the control to give focus to.
        /// </summary>
        public static string GetGamePadUpControlName(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return element.GetValue(GamePadUpControlNameProperty) as string;
        }

        /// <summary>
        /// Sets the GamePadUpControlName property.  This dependency property
        /// indicates the control to give focus to.
        /// </summary>
        public static void SetGamePadUpControlName(UIElement element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(GamePadUpControlNameProperty, value);
        }

        /// <summary>
        /// Is the GamePadDownControlName Xaml Attribute that is used to specify to the system
        /// that when someone presses the down button of the d-pad that we should give focus to the control
        /// they want.
        /// 
        /// Usage: <Button Content="Test!" GamePadFocusManager.GamePadDownControlName="ButtonXyz" />
        /// </summary>
        public static readonly DependencyProperty GamePadDownControlNameProperty = DependencyProperty.RegisterAttached(
            "GamePadDownControlName",
            typeof(string),
            typeof(GamePadFocusManager),
            new PropertyMetadata(null, OnGamePadKeyPropertyChanged));

        /// <summary>
        /// Gets the GamePadDownControlName property.  This dependency property
        /// indicates the control to give focus to.
        /// </summary>
        public static string GetGamePadDownControlName(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return element.GetValue(GamePadDownControlNameProperty) as string;
        }

        /// <summary>
        /// Sets the GamePadDownControlName property.  This dependency property
        /// indicates the control to give focus to.
        /// </summary>
        public static void SetGamePadDownControlName(UIElement element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(GamePadDownControlNameProperty, value);
        }

        /// <summary>
        /// Is the WasButtonPreviouslyRegisteredForGamePadEvents Xaml Attribute that is used to specify to the system
        /// that we should only register a particular control once and not like 100 times.
        /// </summary>
        public static readonly DependencyProperty WasButtonPreviouslyRegisteredForGamePadEventsProperty =
            DependencyProperty.RegisterAttached(
            "WasButtonPreviouslyRegisteredForGamePadEvents",
            typeof(bool),
            typeof(GamePadFocusManager),
            new PropertyMetadata(false));

        /// <summary>
        /// Gets the WasButtonPreviouslyRegisteredForGamePadEvents property.  This dependency property
        /// indicates whether the control is already registered for game pad events.
        /// </summary>
        public static bool GetWasButtonPreviouslyRegisteredForGamePadEvents(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(WasButtonPreviouslyRegisteredForGamePadEventsProperty);
        }

        /// <summary>
        /// Sets the WasButtonPreviouslyRegisteredForGamePadEvents property.  This dependency property
        /// indicates whether the control is already registered for game pad events.
        /// </summary>
        public static void SetWasButtonPreviouslyRegisteredForGamePadEvents(UIElement element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(WasButtonPreviouslyRegisteredForGamePadEventsProperty, value);
        }

        /// <summary>
        /// Is the IsTopLevelViewForFocus Xaml Attribute that is used to specify to the system
        /// that we want to give focus to a view once the page successfully loads.
        /// 
        /// Usage: <Page GamePadFocusManager.IsTopLevelViewForFocus="True" />
        /// </summary>
        public static readonly DependencyProperty IsTopLevelViewForFocusProperty =
            DependencyProperty.RegisterAttached(
            "IsTopLevelViewForFocus",
            typeof(bool),
            typeof(GamePadFocusManager),
            new PropertyMetadata(false, OnIsTopLevelViewForFocusPropertyChanged));

        /// <summary>
        /// Gets the IsTopLevelViewForFocus property.  This dependency property
        /// specifies if we want to give focus to the page depending on the value of the StartFocusControName property.
        /// </summary>
        public static bool GetIsTopLevelViewForFocus(FrameworkElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(IsTopLevelViewForFocusProperty);
        }

        /// <summary>
        /// Sets the IsTopLevelViewForFocus property.  This dependency property
        /// specifies if we want to give focus to the page depending on the value of the StartFocusControName property.
        /// </summary>
        public static void SetIsTopLevelViewForFocus(FrameworkElement element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(IsTopLevelViewForFocusProperty, value);
        }

        /// <summary>
        /// Identifies the IsPivotControl dependency property.  This dependency property is used to indicate to the
        /// GamePadFocusManager that it should handle Focus for a Pivot control.
        /// </summary>
        /// <value>IsPivotControl property key.</value>
        public static readonly DependencyProperty IsPivotControlProperty =
            DependencyProperty.RegisterAttached(
            "IsPivotControl",
            typeof(bool),
            typeof(GamePadFocusManager),
            new PropertyMetadata(false));

        /// <summary>
        /// Gets the value of the IsPivotControl property of the specified object.
        /// </summary>
        /// <param name="element">The object from which the IsPivotControl property value will be retrieved.</param>
        /// <returns>IsPivotControl property value.</returns>
        public static bool GetIsPivotControl(Pivot element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(IsPivotControlProperty);
        }
        
        /// <summary>
        /// Sets the value of the IsPivotControl property of the specified object.
        /// </summary>
        /// <param name="element">The object on which to set the IsPivotControl property value.</param>
        /// <param name="value">The value to set the IsPivotControl property.</param>
        public static void SetIsPivotControl(Pivot element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(IsPivotControlProperty, value);
        }

        /// <summary>
        /// Is the HasFocusRetention dependency property.  This dependency property is used to indicate to the
        /// GamePadFocusManager that it should handle Focus for a custom sample control.
        /// </summary>
        public static readonly DependencyProperty HasFocusRetentionProperty =
            DependencyProperty.RegisterAttached(
            "HasFocusRetention",
            typeof(bool),
            typeof(GamePadFocusManager),
            new PropertyMetadata(false, OnHasFocusRetentionPropertyChanged));

        /// <summary>
        /// Gets the value of the GamePadFocusManager.HasFocusRetention property of the specified object. 
        /// </summary>
        /// <param name="element">The object from which the GamePadFocusManager.HasFocusRetention property value will be retrieved.</param>
        /// <returns>GamePadFocusManager.HasFocusRetention property value.</returns>
        public static bool GetHasFocusRetention(FrameworkElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(HasFocusRetentionProperty);
        }

        /// <summary>
        /// Sets the value of the GamePadFocusManager.HasFocusRetention property of the specified object. 
        /// </summary>
        /// <param name="element">The object on which to set the GamePadFocusManager.HasFocusRetention property value.</param>
        /// <param name="value">The value to set the GamePadFocusManager.HasFocusRetention property.</param>
        public static void SetHasFocusRetention(FrameworkElement element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(HasFocusRetentionProperty, value);
        }

        /// <summary>
        /// Handles the change event for the HasFocusRetention dependency property. 
        /// </summary>
        /// <param name="d">The control on which the GamePadFocusManager.HasFocusRetention property is applied.</param>
        /// <param name="e">Event data that is issued by any event that tracks changes to the effective
        /// value of this property.</param>
        private static void OnHasFocusRetentionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement control = d as FrameworkElement;
            bool newValue = (bool)e.NewValue;

            if (control == null || newValue == false)
            {
                return;
            }
            else
            {
                GamePadFocusManager gamePadFocusManager = GetOrCreateGamepadFocusManagerInstance(control);
                // Saving is hooked to Loaded rather than done here, so registration happens when
                // the element enters the tree, and again on every later load.
                control.Loaded += gamePadFocusManager.FocusRetentionFrameworkElementLoaded;
                return;
            }
        }

        private void FocusRetentionFrameworkElementLoaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement frameworkElement = (FrameworkElement)sender;
            Action<NavigatingMessage> onNavigatingMessage = null;
            // The handler is declared first and assigned after, so the lambda can refer to itself
            // and unregister. That makes it run once for each Loaded event.
            onNavigatingMessage = (msg) =>
            {
                // Unregisters before reading focus, so a second navigating message is not handled
                // by this closure. Each later Loaded registers a fresh one.
                Messenger.Default.Unregister<NavigatingMessage>(frameworkElement, onNavigatingMessage);

                // The focused index is read while the list is still in the visual tree. Once
                // navigation completes, focus and item containers may be gone.
                int focusedItemIndex = FindFocusedButtonIndex(frameworkElement);

                // Stored on the element itself, so FocusOn can restore the same item when the page
                // is shown again. Zero is stored when nothing holds focus.
                SetFocusIndex(frameworkElement, focusedItemIndex);
            };

            // Register for the navigating message so the focused item is remembered when leaving the page.
            Messenger.Default.Register<NavigatingMessage>(frameworkElement, true, onNavigatingMessage);
        }

        /// <summary>
        /// Is the FocusIndex Xaml Attribute that is used to remember the index of the child item
        /// that held the focus.
        /// </summary>
        public static readonly DependencyProperty FocusIndexProperty =
            DependencyProperty.RegisterAttached(
            "FocusIndex",
            typeof(int),
            typeof(GamePadFocusManager),
            new PropertyMetadata(-1));

        /// <summary>
        /// Gets the index of the child item that held the focus.
        /// </summary>
        /// <param name="obj">Usually this is a FrameworkElement that has a child that has the keyboard focus.</param>
        /// <returns>The index of the focused item, or -1 if none was stored.</returns>
        public static int GetFocusIndex(DependencyObject obj)
        {
            return (int)obj.GetValue(FocusIndexProperty);
        }

        /// <summary>
        /// Sets the index of the child item that held the focus.
        /// </summary>
        /// <param name="obj">Usually this is a FrameworkElement that has a child that has the keyboard focus.</param>
        public static void SetFocusIndex(DependencyObject obj, int value)
        {
            obj.SetValue(FocusIndexProperty, value);
        }

        /// <summary>
        /// Only ContinuousList and UserControl are searched. Any other element type always yields
        /// index 0.
        /// </summary>
        private static int FindFocusedButtonIndex(FrameworkElement frameworkElement)
        {
            ContinuousList continuousList = frameworkElement as ContinuousList;
            if (continuousList != null)
            {
                return FindFocusedButtonIndexInContinuousList(continuousList);
            }

            UserControl userControl = frameworkElement as UserControl;
            if (userControl != null)
            {
                return FindFocusedButtonIndexInUserControl(userControl);
            }

            // Zero rather than -1, so restoring later focuses the first item instead of falling
            // back to the start control.
            return 0;
        }

        private static int FindFocusedButtonIndexInUserControl(UserControl userControl)
        {
            // Starts at 0, so when no child holds focus the first child is remembered.
            int focusedItemIndex = 0;
            // Children are listed in the order FindChildrenOfType returns them. FocusOn restores
            // by indexing the same list, so both sides must enumerate alike.
            List<ContentControl> contentControls = userControl.FindChildrenOfType<ContentControl>().ToList();

            for (int i = 0; i < contentControls.Count(); i++)
            {
                if (contentControls[i].ContainsFocus())
                {
                    focusedItemIndex = i;
                    break;
                }
            }

            return focusedItemIndex;
        }

        private static int FindFocusedButtonIndexInContinuousList(ContinuousList continuousList)
        {
            int focusedItemIndex = 0;

            ContinuousListItem continuousListItem;

            // Only items currently in view are checked, because off-screen items may have no
            // generated container that could hold focus.
            foreach (object contentObject in continuousList.ItemsInView)
            {
                // Should always be the case but just in case.
                continuousListItem = (ContinuousListItem)continuousList.ItemContainerGenerator
                    .ContainerFromItem(contentObject);

                if (continuousListItem != null)
                {
                    // Determine if this continuous list item has the focus.
                    if (continuousListItem.ContainsFocus())
                    {
                        // The index is converted back to the full list index, not the position
                        // among the items in view, so it can be used with Items[...] on restore.
                        focusedItemIndex = continuousList.ItemContainerGenerator.
                            IndexFromContainer(continuousListItem);
                        break;
                    }
                }
            }

            return focusedItemIndex;
        }

        private static void FocusOnContinuousList(FrameworkElement control)
        {
            ContinuousList continuousList = (ContinuousList)control;
            // The default FocusIndex is -1 when nothing was stored, so it is clamped to 0 and the
            // first item is focused.
            int itemIndex = Math.Max(0, GetFocusIndex(continuousList));

            // Protect against the case where we are removing items from a collection and then focus is crashing.
            if (itemIndex >= continuousList.Items.Count)
            {
                // The list may have shrunk since the index was saved. Falling back to item 0 keeps
                // Items[itemIndex] in range.
                itemIndex = 0;
            }

            if (continuousList.Items.Count > 0)
            {
                // Scrolls the item into view first, so its container can be generated before it is
                // looked up.
                continuousList.BringIntoView(itemIndex);

                // The item container may not be generated yet, in which case we try again a little later.
                object obj = continuousList.Items[itemIndex];
                // Items may be the containers themselves, or data objects whose container must be
                // looked up through the generator.
                ContinuousListItem item = obj as ContinuousListItem;
                if (item == null)
                {
                    item = (ContinuousListItem)continuousList.ItemContainerGenerator.ContainerFromItem(continuousList.Items[itemIndex]);
                }

                if (item != null)
                {
                    // Focus goes to the first Control inside the item, because the item container
                    // itself is not what receives focus.
                    FocusOn(item.FindFirstChild<Control>());
                }
                else
                {
                    // Retries every half second until the container exists. No retry limit is set
                    // here, so the retries only end once an item is found.
                    DispatcherTimerHelper.On(TimeSpan.FromSeconds(0.5), () => 
                    {
                        FocusOnContinuousList(control); 
                    });
                }
            }
            else
            {
                // An empty list is treated as not yet populated, and the call repeats every half
                // second until items appear.
                DispatcherTimerHelper.On(TimeSpan.FromSeconds(0.5), () => 
                {
                    FocusOnContinuousList(control); 
                });
            }
        }

        private static void OnIsTopLevelViewForFocusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Page control = d as Page;
            bool newValue = (bool)e.NewValue;

            // Only Pages are handled. Setting the property on any other element, or setting it to
            // false, attaches nothing.
            if (control == null || newValue == false)
            {
                return;
            }
            else
            {
                GamePadFocusManager gamePadFocusManager = GetOrCreateGamepadFocusManagerInstance(control);
                // Focus is set on Loaded because the named start control cannot be found before
                // the page's visual tree exists.
                control.Loaded += gamePadFocusManager.TopLevelViewForFocusLoaded;
                return;
            }
        }

        public static void SetFocusOnStartFocus(Page page)
        {
            string startFocusControlName = GamePadFocusManager.GetStartFocusControlName(page);
            // With no start name set, focus is left wherever the platform put it.
            if (string.IsNullOrEmpty(startFocusControlName))
            {
                return;
            }

            Control control = VisualTreeQueryHelper.FindName(page, startFocusControlName);

            if (control != null)
            {
                FocusOn(control);
            }
        }

        private void TopLevelViewForFocusLoaded(object sender, RoutedEventArgs e)
        {
            Page page = sender as Page;

            SetFocusOnStartFocus(page);
        }

        private static void OnGamePadKeyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement control = d as UIElement;
            string newValue = (string)e.NewValue;

            // The handler is attached at most once per element, even though four direction
            // properties share this callback and each may be set. Clearing a property to null or
            // empty never detaches it.
            if (control != null 
                && !string.IsNullOrEmpty(newValue) 
                && !GetWasButtonPreviouslyRegisteredForGamePadEvents(control))
            {
                // The flag is set before the handler is attached, so a later direction property on
                // the same element does not subscribe a second KeyDown handler.
                SetWasButtonPreviouslyRegisteredForGamePadEvents(control, true);
                GamePadFocusManager gamePadFocusManager = GetOrCreateGamepadFocusManagerInstance(control);
                control.KeyDown += gamePadFocusManager.GamePadKeyDown;
            }
        }

        private void GamePadKeyDown(object sender, KeyEventArgs e)
        {
            FrameworkElement source = sender as FrameworkElement;

            // This comes from FocusManager, not from the event sender, because KeyDown bubbles.
            // The sender is the element holding the direction properties, not necessarily the one
            // holding focus.
            UIElement currentlyFocusedElement = (UIElement)FocusManager.GetFocusedElement();
            // A focused ListBoxItem is replaced by its ListBox, so direction names can be set on
            // the ListBox rather than on each item.
            if (currentlyFocusedElement is ListBoxItem)
            {
                currentlyFocusedElement = (ListBox)((ListBoxItem)(currentlyFocusedElement)).Parent;
            }

            // When nothing reports focus, the sender stands in for the focused element, both for
            // name lookup and as the search root.
            if (currentlyFocusedElement == null)
            {
                currentlyFocusedElement = source;
            }

            string nextControlName = GetNextConrolNameBasedOn(source, e, currentlyFocusedElement);

            // The target is searched for starting at the focused element and moving through its
            // parents, so names resolve in the nearest enclosing scope.
            FrameworkElement control = VisualTreeQueryHelper.FindNameFromParent(currentlyFocusedElement, nextControlName);

            if (control != null)
            {
                // A direct move by name disarms the follow-up, so the next quick press inside the
                // 200 ms window is ignored.
                navigateBasedOnButtonAllowOneFollowup = false;
                // The key is marked handled only when focus actually moved. Otherwise default
                // navigation still runs.
                e.Handled = GamePadFocusManager.FocusOn(control);
            }
        }

        /// <summary>
        /// The element holding the handler wins. The focused element's own direction name is used
        /// only when the handler element has none for that key. Any key other than the four arrows
        /// yields an empty name.
        /// </summary>
        private static string GetNextConrolNameBasedOn(FrameworkElement source, KeyEventArgs e, System.Windows.UIElement currentlyFocusedElement)
        {
            string controlName = string.Empty;

            if (e.Key == Key.Right)
            {
                controlName = GetGamePadRightControlName(source);

                if (string.IsNullOrEmpty(controlName))
                {
                    controlName = GetGamePadRightControlName(currentlyFocusedElement);
                }
            }
            else if (e.Key == Key.Left)
            {
                controlName = GetGamePadLeftControlName(source);

                if (string.IsNullOrEmpty(controlName))
                {
                    controlName = GetGamePadLeftControlName(currentlyFocusedElement);
                }
            }
            else if (e.Key == Key.Up)
            {
                controlName = GetGamePadUpControlName(source);

                if (string.IsNullOrEmpty(controlName))
                {
                    controlName = GetGamePadUpControlName(currentlyFocusedElement);
                }
            }
            else if (e.Key == Key.Down)
            {
                controlName = GetGamePadDownControlName(source);

                if (string.IsNullOrEmpty(controlName))
                {
                    controlName = GetGamePadDownControlName(currentlyFocusedElement);
                }
            }

            return controlName;
        }

        private static void ChangePivotItem(Pivot pivot, int newSelectedIndex, GamePadButtonEventArgs e)
        {
            // Out-of-range indexes are ignored and the event stays unhandled, so moving past the
            // first or last pivot item does nothing.
            if (newSelectedIndex >= 0 && newSelectedIndex < pivot.Items.Count)
            {
                // The item is selected before focusing, so its content is the one displayed when
                // focus is set.
                pivot.SelectedIndex = newSelectedIndex;

                PivotItem item = (PivotItem)pivot.Items[newSelectedIndex];
                FrameworkElement control = item.Content as FrameworkElement;
                if (control != null)
                {
                    FocusOn(control);
                }

                // The event is marked handled even when the item's content is not a
                // FrameworkElement, because the selection still changed.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Gets the value of the WasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEventProperty of the specified object. 
        /// </summary>
        /// <param name="element">The object from which the WasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEventProperty property value will be retrieved.</param>
        /// <returns>WasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEventProperty property value.</returns>
        public static bool GetWasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEvent(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(WasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEventProperty);
        }

        /// <summary>
        /// Sets the value of the WasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEventProperty of the specified object. 
        /// </summary>
        /// <param name="element">The object on which to set the WasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEventProperty property value.</param>
        /// <param name="value">The value to set the WasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEventProperty property.</param>
        public static void SetWasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEvent(UIElement element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(WasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEventProperty, value);
        }

        /// <summary>
        /// Identifies the WasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEventProperty dependency property.  This dependency property
        /// indicates whether the thumb stick was previously moved and a single move event may now follow.
        /// </summary>
        /// <value>WasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEventProperty property key.</value>
        public static readonly DependencyProperty WasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEventProperty =
            DependencyProperty.RegisterAttached(
            "WasThumbStickPreviouslyMovedAndIsNowEligableForASingleMoveEvent",
            typeof(bool),
            typeof(GamePadFocusManager),
            new PropertyMetadata(false));

        /// <summary>
        /// Debounces direction input. A press within 200 ms of the previous accepted one is
        /// dropped, except that one quick follow-up is let through after a press that came after a
        /// pause. Example: presses at 0, 100 and 150 ms. The press at 0 is accepted and arms the
        /// follow-up. The press at 100 is accepted and uses up the follow-up. The press at 150 is
        /// ignored.
        /// </summary>
        private static bool IgnoreNavigateBasedOnButton()
        {
            DateTime now = DateTime.Now;
            // Protect against quick navigation events, give it a 200 millisecond window.
            if (now.Subtract(navigateBasedOnButtonLastOccurred).TotalMilliseconds < NavigateBasedOnButtonThreshold)
            {
                if (navigateBasedOnButtonAllowOneFollowup)
                {
                    navigateBasedOnButtonAllowOneFollowup = false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                // A press after a pause arms exactly one fast follow-up, so a deliberate double
                // tap still moves twice.
                navigateBasedOnButtonAllowOneFollowup = true;
            }

            // Only accepted presses move the window. Ignored presses return early and leave the
            // last time unchanged, so holding a direction still lets a press through every 200 ms.
            navigateBasedOnButtonLastOccurred = now;

            return false;
        }

        /// <summary>
        /// The same precedence as the key version, for game pad button events. Buttons other than
        /// the four directions yield an empty name.
        /// </summary>
        private static string GetNextConrolNameBasedOn(FrameworkElement source, GamePadButtonEventArgs e, System.Windows.UIElement currentlyFocusedElement)
        {
            string controlName = string.Empty;

            if (e.Button == GamePadButton.Right)
            {
                controlName = GetGamePadRightControlName(source);

                if (string.IsNullOrEmpty(controlName))
                {
                    controlName = GetGamePadRightControlName(currentlyFocusedElement);
                }
            }
            else if (e.Button == GamePadButton.Left)
            {
                controlName = GetGamePadLeftControlName(source);

                if (string.IsNullOrEmpty(controlName))
                {
                    controlName = GetGamePadLeftControlName(currentlyFocusedElement);
                }
            }
            else if (e.Button == GamePadButton.Up)
            {
                controlName = GetGamePadUpControlName(source);

                if (string.IsNullOrEmpty(controlName))
                {
                    controlName = GetGamePadUpControlName(currentlyFocusedElement);
                }
            }
            else if (e.Button == GamePadButton.Down)
            {
                controlName = GetGamePadDownControlName(source);

                if (string.IsNullOrEmpty(controlName))
                {
                    controlName = GetGamePadDownControlName(currentlyFocusedElement);
                }
            }

            return controlName;
        }

        /// <summary>
        /// Picks a focus target by control type, in a fixed order. Containers pass focus down to a
        /// child, while leaf controls are focused directly. Returns whether focus is considered
        /// set. A ContinuousList always reports true, because its focus may be set later by the
        /// retry timer.
        /// </summary>
        public static bool FocusOn(FrameworkElement control)
        {
            if (control is ContinuousList)
            {
                FocusOnContinuousList(control);

                return true;
            }

            // Focus goes to the first Control in the selected pivot item. An empty pivot returns
            // false.
            if (control is Pivot)
            {
                Pivot pivot = control as Pivot;
                return pivot.Items.Count > 0
                    && GamePadFocusManager.FocusOn(((PivotItem)pivot.Items[pivot.SelectedIndex])
                        .FindFirstChild<Control>());
            }

            if (control is FourByTwoGrid
                || control is CustomAndSevenGrid
                || control is LargeAndTwoByTwoGrid)
            {
                Control theControl = control as Control;
                return theControl.Focus();
            }

            // The rotator that contains the content control takes focus, not the content control
            // itself.
            if (control is TransitioningContentControl)
            {
                ItemsControlRotator r = control.FindParentOfType<ItemsControlRotator>();
                return r.Focus();
            }

            // Buttons are excluded here so they reach the direct focus branch below instead of
            // focusing a child.
            if (!(control is ButtonBase)
                && (control is ContentPresenter
                || control is ContentControl))
            {
                return GamePadFocusManager.FocusOn(control.FindFirstChild<Control>());
            }

            // A UserControl is handled here only when it has a start name. The remembered
            // FocusIndex is used if it is in range, and the named start control otherwise.
            if (control is UserControl && !string.IsNullOrEmpty(GetStartFocusControlName(control)))
            {
                UserControl userControl = (UserControl)control;

                int focusIndex = GetFocusIndex(userControl);

                List<ContentControl> contentControls = userControl.FindChildrenOfType<ContentControl>().ToList();

                // -1 is the default and means nothing was remembered.
                if (focusIndex > -1 && focusIndex < contentControls.Count)
                {
                    return GamePadFocusManager.FocusOn(contentControls[focusIndex]);
                }
                else
                {
                    return GamePadFocusManager.FocusOn(VisualTreeQueryHelper.FindName(userControl, GetStartFocusControlName(control)));
                }
            }

            if (control is Rune)
            {
                Rune rune = control as Rune;
                // A closed Rune cannot take focus, so focus goes to the first other tab-stop
                // control among its parent's children.
                if (!rune.IsOpen)
                {
                    var firstControlWithTabStop = rune.Parent.FindChildrenOfType<Control>()
                            .FirstOrDefault(c => c != rune && c.IsTabStop);
                    if (firstControlWithTabStop != null)
                    {
                        return GamePadFocusManager.FocusOn(firstControlWithTabStop);
                    }

                    return false;
                }

                return rune.Focus();
            }

            // If you are hitting this case, then you are trying to directly give focus to a control and just supposed to use the control.Focus()
            // You should do this if the control type isn't defined or else we will have a big problem trying to find the first button to give focus on.
            if (control is Control)
            {
                Control theControl = control as Control;
                // A collapsed control cannot take focus. For a Button, the first visible sibling
                // Button is tried instead.
                if (theControl.Visibility == Visibility.Collapsed)
                {
                    if (control is Button)
                    {
                        IEnumerable<Button> buttons = control.Parent.FindChildrenOfType<Button>();
                        foreach (Button b in buttons)
                        {
                            if (b.Visibility == Visibility.Visible)
                            {
                                return GamePadFocusManager.FocusOn(b);
                            }
                        }
                    }
                    return false;
                }
                
                // add check if the control is Button or PasswordBox, if yes then set focus on them.
                if (control is Button || control is TextBox || control is PasswordBox)
                {
                    // The result of Focus() is not used. These types always report true.
                    theControl.Focus();
                    return true;
                }
                
                // Other controls pass focus to their first descendant Button, or return false when
                // they have none.
                var button = control.FindFirstChild<Button>();
                if (button == null)
                {
                    return false;
                }
                
                return GamePadFocusManager.FocusOn(control.FindFirstChild<Button>());
            }

            return false;
        }

        /// <summary>
        /// Unlike SetFocusOnStartFocus, this takes the name as an argument instead of reading the
        /// StartFocusControlName property.
        /// </summary>
        public static void SetStartFocus(Page page, string startFocusControlName)
        {
            Control control = VisualTreeQueryHelper.FindName(page, startFocusControlName);

            if (control != null)
            {
                GamePadFocusManager.FocusOn(control);
            }
        }

        /// <summary>
        /// Focuses the first Button inside the given item. itemIndex is not range-checked here.
        /// When the list is empty or the container is not yet generated, the call repeats every
        /// half second until they exist. An item with no Button ends quietly.
        /// </summary>
        public static void SetFocusOnFirstButtonInItemContinousList(ContinuousList continuousList, int itemIndex)
        {
            if (continuousList.Items.Count > 0)
            {
                object obj = continuousList.Items[itemIndex];
                ContinuousListItem item = obj as ContinuousListItem;
                if (item == null && continuousList.ItemContainerGenerator != null)
                {
                    item = (ContinuousListItem)continuousList.ItemContainerGenerator.ContainerFromItem(obj);
                }

                if (item != null)
                {
                    IEnumerable<Button> buttons = item.FindChildrenOfType<Button>();
                    if (buttons.Count() > 0)
                    {
                        FocusOn(buttons.First());
                        return;
                    }
                }
                else
                {
                    DispatcherTimerHelper.On(TimeSpan.FromSeconds(0.5), () => 
                    {
                        SetFocusOnFirstButtonInItemContinousList(continuousList, itemIndex);
                    });
                }
            }
            else
            {
                DispatcherTimerHelper.On(TimeSpan.FromSeconds(0.5), () => 
                {
                    SetFocusOnFirstButtonInItemContinousList(continuousList, itemIndex);
                });
            }
        }
    }
}
