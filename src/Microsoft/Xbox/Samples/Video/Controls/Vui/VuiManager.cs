using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using GalaSoft.MvvmLight.Messaging;

using Microsoft.Xbox.Controls;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Services.Messages;

namespace Microsoft.Xbox.Samples.Video.Controls.Vui
{
    /// <summary>
    /// Manages VUI support for visual elements.
    /// </summary>
    /// <remarks>
    /// <para>Currently supports the following element types:</para>
    /// <list type="bullet">
    ///   <item><description><see cref="Pivot" /> (when <see cref="IsPivotVuiEnabled" /> == true).</description></item>
    ///   <item><description><see cref="ContinuousList" /> (when <see cref="IsContinuousListVuiEnabled" /> == true).</description></item>
    ///   <item><description><see cref="Button" /> (when <see cref="VuiValue" /> is set).</description></item>
    /// </list>
    ///
    /// <para>For each VUI-activated visual element in the active page, the control enables the <see cref="VuiBar" />
    /// of its owning <see cref="Microsoft.Xbox.Controls.XboxApplication" /> for that visual element.</para>
    ///
    /// <para>Additionally, the following generic associations are made for all active visual elements:</para>
    /// <list type="bullet">
    ///   <item><description><c>myGroup.Next</c> is associated with
    ///     <see cref="ContinuousList.GoToNextPage" /> and <see cref="Pivot.SelectedIndex" /> property for the active
    ///     VUI-enabled element.</description></item>
    ///   <item><description><c>myGroup.Previous</c> is associated with
    ///     <see cref="ContinuousList.GoToPreviousPage" /> and <see cref="Pivot.SelectedIndex" />
    ///     property for the active VUI-enabled element.</description></item>
    /// </list>
    /// </remarks>
    public static class VuiManager
    {
        /// <summary>
        /// Identifies the <see cref="IsContinuousListVuiEnabled" /> attached property.
        /// </summary>
        public static readonly DependencyProperty IsContinuousListVuiEnabledProperty =
            DependencyProperty.RegisterAttached("IsContinuousListVuiEnabled", typeof(bool), typeof(VuiManager),
            new PropertyMetadata(false, OnIsContinuousListVuiEnabledPropertyChanged));

        /// <summary>
        /// Identifies the <see cref="IsPivotVuiEnabled" /> attached property.
        /// </summary>
        public static readonly DependencyProperty IsPivotVuiEnabledProperty =
            DependencyProperty.RegisterAttached("IsPivotVuiEnabled", typeof(bool), typeof(VuiManager),
            new PropertyMetadata(false, OnIsPivotVuiEnabledPropertyChanged));

        /// <summary>
        /// Identifies the <see cref="VuiValue" /> attached property.
        /// </summary>
        public static readonly DependencyProperty VuiValueProperty =
            DependencyProperty.RegisterAttached("VuiValue", typeof(string), typeof(VuiManager),
            new PropertyMetadata(null, OnVuiValuePropertyChanged));

        /// <summary>
        /// Identifies the <see cref="IsDisambiguationEnabled" /> attached property.
        /// </summary>
        public static readonly DependencyProperty IsDisambiguationEnabledProperty =
            DependencyProperty.RegisterAttached("IsDisambiguationEnabled", typeof(bool), typeof(VuiManager),
            new PropertyMetadata(true, OnIsDisambiguationEnabledPropertyChanged));

        private static readonly Dictionary<UIElement, UIElement> activeUiElements = new Dictionary<UIElement, UIElement>();
        private static readonly Dictionary<string, string> activeSemanticValues = new Dictionary<string, string>();
        private static readonly Dictionary<string, VuiGrammar> loadedGrammarsBySemantic = new Dictionary<string, VuiGrammar>();
        private static readonly Dictionary<string, string> builtInSemanticVuiPhrases = CreateMapOfSemanticVuiPhrases();

        private static UIElement currentPreviousNextOwner;
        private static bool isNavigating = false;
        private static bool isUpdatePending = false;
        private static Dictionary<object, object> pendingUpdateElements = new Dictionary<object, object>();

        static VuiManager()
        {
            // activeUiElements is used only as the messenger recipient token. Passing true also
            // delivers messages of derived types, and the handlers bracket every page navigation.
            Messenger.Default.Register<NavigatingMessage>(activeUiElements, true, OnNavigating);
            Messenger.Default.Register<NavigatedMessage>(activeUiElements, true, OnNavigated);
        }

        [Flags]
        private enum UpdateButtonFlags
        {
            Default = 0,
            CheckOnly = 1,
            PivotSelected = 2,
            ContinuousListInView = 4
        };

        /// <summary>
        /// At most one dispatcher callback is outstanding at a time, and none is scheduled during
        /// navigation. OnNavigated flushes the queue at the end of navigation instead.
        /// </summary>
        private static void DispatchProcessUpdates()
        {
            if (!isUpdatePending && !isNavigating && pendingUpdateElements.Count > 0)
            {
                isUpdatePending = true;
                Deployment.Current.Dispatcher.BeginInvoke(ProcessUpdates);
            }
        }

        private static void ProcessUpdates()
        {
            System.Diagnostics.Debug.Assert(isUpdatePending, "ProcessUpdates called without a pending update.");
            // The flag is cleared before processing so that Update calls made from here run
            // immediately instead of queueing again.
            isUpdatePending = false;
            if (!isNavigating)
            {
                // Snapshots and clears the queue before iterating, because the Update and
                // Deactivate calls below may add to or remove from pendingUpdateElements.
                List<object> updateElements = new List<object>(pendingUpdateElements.Keys);
                pendingUpdateElements.Clear();
                foreach (object uiElement in updateElements)
                {
                    if (uiElement is Button)
                    {
                        UpdateButton(uiElement as Button, UpdateButtonFlags.Default);
                    }
                    else if (uiElement is Pivot)
                    {
                        UpdatePivot(uiElement as Pivot);
                    }
                    else if (uiElement is ContinuousList)
                    {
                        UpdateContinuousList(uiElement as ContinuousList);
                    }
                }
            }
        }

        private static void QueueUpdate(object element)
        {
            // The dictionary acts as a set, so an element queued several times is updated only
            // once.
            if (!pendingUpdateElements.ContainsKey(element))
            {
                pendingUpdateElements.Add(element, element);
                DispatchProcessUpdates();
            }
        }

        private static void OnNavigating(NavigatingMessage msg)
        {
            if (isNavigating)
            {
                System.Diagnostics.Debug.Fail("Entered OnNavigating without intervening OnNavigated.  Expected alternating calls to OnNavigating and OnNavigated.");
            }

            isNavigating = true;

            // If recognition was running, it is stopped only when grammars are about to be
            // unloaded, and it is restarted at the end of the method even if it was never stopped
            // here.
            bool restartRecognitionOnExit = VuiBar.Current.IsRecognitionStarted;
            if (restartRecognitionOnExit && loadedGrammarsBySemantic.Count > 0)
            {
                VuiBar.Current.StopRecognition();
            }

            // Copies the keys first because every Deactivate call removes its element from
            // activeUiElements while the loop runs.
            List<UIElement> savedChildrenVuiActive = new List<UIElement>(activeUiElements.Keys);
            foreach (UIElement child in savedChildrenVuiActive)
            {
                if (child is Button)
                {
                    DeactivateButton(child as Button);
                }
                else if (child is Pivot)
                {
                    DeactivatePivot(child as Pivot);
                }
                else if (child is ContinuousList)
                {
                    DeactivateContinuousList(child as ContinuousList);
                }
            }

            // Once every active element is deactivated, nothing may remain registered and the
            // previous/next pair must be released. Otherwise, commands from the old page would
            // survive into the new one.
            System.Diagnostics.Debug.Assert(activeUiElements.Count == 0, "Incorrect accounting of activeUiElements during navigation.");
            System.Diagnostics.Debug.Assert(currentPreviousNextOwner == null, "Incorrect accounting of currentPreviousNextOwner during navigation.");

            // Grammars are unloaded only after deactivation, so every phrase registered for the
            // old page is dropped. The new page reloads phrases as its elements activate.
            foreach (var grammar in loadedGrammarsBySemantic.Values)
            {
                VuiBar.Current.UnloadGrammar(grammar);
            }
            loadedGrammarsBySemantic.Clear();

            if (restartRecognitionOnExit)
            {
                VuiBar.Current.StartRecognition();
            }
        }

        private static void OnNavigated(NavigatedMessage msg)
        {
            if (!isNavigating)
            {
                // The navigation that first uses this class runs the static constructor after its
                // NavigatingMessage was sent, so its NavigatedMessage arrives alone.
            }
            else
            {
                // Clearing the flag before processing is required because ProcessUpdates does
                // nothing while isNavigating is true.
                isNavigating = false;
                if (!isUpdatePending && pendingUpdateElements.Count > 0)
                {
                    // Sets the pending flag itself to satisfy the assertion in ProcessUpdates.
                    // Updates queued during navigation are then applied synchronously rather than
                    // through the dispatcher.
                    isUpdatePending = true;
                    ProcessUpdates();
                }
            }
        }

        /// <summary>
        /// Only one element at a time owns the global previous/next commands. Activating a new
        /// owner first releases the old one, so handlers are never attached twice.
        /// </summary>
        private static void ActivatePreviousNext(UIElement element)
        {
            if (currentPreviousNextOwner != null)
            {
                DeactivatePreviousNext();
            }

            System.Diagnostics.Debug.Assert(currentPreviousNextOwner == null, "currentPreviousNextOwner must be null.");

            currentPreviousNextOwner = element;
            // Attach global "previous" and "next" to the active visual element
            VuiCommands.Previous.Executed += new EventHandler<VuiCommandExecutedEventArgs>(OnPrevious);
            VuiCommands.Next.Executed += new EventHandler<VuiCommandExecutedEventArgs>(OnNext);
            // These stay enabled while other commands are suppressed, unlike the per-element
            // commands, which use AlwaysInactiveDuringSuppression.
            VuiCommands.Previous.Persistence = VuiPersistence.RemainsEnabledDuringSuppression;
            VuiCommands.Next.Persistence = VuiPersistence.RemainsEnabledDuringSuppression;
            VuiBar.Current.PrimaryCommands.Add(VuiCommands.Previous);
            VuiBar.Current.PrimaryCommands.Add(VuiCommands.Next);

            UpdatePreviousNext();
        }

        private static void DeactivatePreviousNext()
        {
            if (currentPreviousNextOwner != null)
            {
                System.Diagnostics.Debug.Assert(VuiBar.Current.PrimaryCommands.Contains(VuiCommands.Previous), "VuiBar.Current.PrimaryCommands must contain VuiCommands.Previous.");
                System.Diagnostics.Debug.Assert(VuiBar.Current.PrimaryCommands.Contains(VuiCommands.Next), "VuiBar.Current.PrimaryCommands must contain VuiCommands.Next.");

                currentPreviousNextOwner = null;
                // Detach global "previous" and "next" from the prior visual element
                VuiCommands.Previous.Executed -= new EventHandler<VuiCommandExecutedEventArgs>(OnPrevious);
                VuiCommands.Next.Executed -= new EventHandler<VuiCommandExecutedEventArgs>(OnNext);
                VuiBar.Current.PrimaryCommands.Remove(VuiCommands.Previous);
                VuiBar.Current.PrimaryCommands.Remove(VuiCommands.Next);
                // The pair is shared globally, so it is left enabled for whatever uses it next.
                VuiCommands.Previous.IsEnabled = true; // Restore to logical default
                VuiCommands.Next.IsEnabled = true; // Restore to logical default
            }
        }

        private static void UpdatePreviousNext()
        {
            if (currentPreviousNextOwner != null)
            {
                System.Diagnostics.Debug.Assert(VuiBar.Current.PrimaryCommands.Contains(VuiCommands.Previous), "VuiBar.Current.PrimaryCommands must contain VuiCommands.Previous.");
                System.Diagnostics.Debug.Assert(VuiBar.Current.PrimaryCommands.Contains(VuiCommands.Next), "VuiBar.Current.PrimaryCommands must contain VuiCommands.Next.");

                if (currentPreviousNextOwner is ContinuousList)
                {
                    ContinuousList continuousList = currentPreviousNextOwner as ContinuousList;
                    if (continuousList != null)
                    {
                        VuiCommands.Previous.IsEnabled = continuousList.CanGoToPreviousPage;
                        VuiCommands.Next.IsEnabled = continuousList.CanGoToNextPage;
                    }
                }
                else if (currentPreviousNextOwner is Pivot)
                {
                    Pivot pivot = currentPreviousNextOwner as Pivot;
                    if (pivot != null)
                    {
                        VuiCommands.Previous.IsEnabled = pivot.SelectedIndex > 0;
                        // For example, with 3 items and index 2, next is disabled; with index 0,
                        // previous is disabled.
                        VuiCommands.Next.IsEnabled = pivot.SelectedIndex < pivot.Items.Count - 1;
                    }
                }
            }
        }

        private static void OnPrevious(object sender, VuiCommandExecutedEventArgs args)
        {
            if (currentPreviousNextOwner is ContinuousList)
            {
                ContinuousList continuousList = currentPreviousNextOwner as ContinuousList;
                if (continuousList != null)
                {
                    if (continuousList.CanGoToPreviousPage)
                    {
                        continuousList.GoToPreviousPage();
                    }
                    else
                    {
                        System.Diagnostics.Debug.Fail("OnPrevious called when !continuousList.CanGoToPreviousPage.");
                    }
                }
            }
            else if (currentPreviousNextOwner is Pivot)
            {
                Pivot pivot = currentPreviousNextOwner as Pivot;
                if (pivot != null)
                {
                    // The guard mirrors the enablement set in UpdatePreviousNext, so reaching the
                    // else branch means the commands were out of sync.
                    if (pivot.SelectedIndex > 0)
                    {
                        pivot.SelectedIndex--;
                    }
                    else
                    {
                        System.Diagnostics.Debug.Fail("OnPrevious called when pivot.SelectedIndex <= 0.");
                    }
                }
            }
        }

        private static void OnNext(object sender, VuiCommandExecutedEventArgs args)
        {
            if (currentPreviousNextOwner is ContinuousList)
            {
                ContinuousList continuousList = currentPreviousNextOwner as ContinuousList;
                if (continuousList != null)
                {
                    if (continuousList.CanGoToNextPage)
                    {
                        continuousList.GoToNextPage();
                    }
                    else
                    {
                        System.Diagnostics.Debug.Fail("OnNext called when !continuousList.CanGoToNextPage.");
                    }
                }
            }
            else if (currentPreviousNextOwner is Pivot)
            {
                Pivot pivot = currentPreviousNextOwner as Pivot;
                if (pivot != null)
                {
                    if (pivot.SelectedIndex < pivot.Items.Count - 1)
                    {
                        pivot.SelectedIndex++;
                    }
                    else
                    {
                        System.Diagnostics.Debug.Fail("OnNext called when pivot.SelectedIndex == pivot.Items.Count - 1.");
                    }
                }
            }
        }

        private static void OnElementLoaded(object sender, EventArgs args)
        {
            if (sender is Button)
            {
                UpdateButton(sender as Button, UpdateButtonFlags.Default);
            }
            else if (sender is Pivot)
            {
                UpdatePivot(sender as Pivot);
            }
            else if (sender is ContinuousList)
            {
                UpdateContinuousList(sender as ContinuousList);
            }
        }

        private static void OnElementUnloaded(object sender, EventArgs args)
        {
            if (sender is Button)
            {
                DeactivateButton(sender as Button);
            }
            else if (sender is Pivot)
            {
                DeactivatePivot(sender as Pivot);
            }
            else if (sender is ContinuousList)
            {
                DeactivateContinuousList(sender as ContinuousList);
            }
        }

        #region ContinuousList support

        /// <summary>
        /// Gets a value indicating whether a <see cref="ContinuousList" /> instance should have VUI
        /// support enabled.
        /// </summary>
        /// <param name="element">
        /// Specifies a <see cref="ContinuousList" /> from which to read the property.
        /// </param>
        /// <returns>
        /// <c>true</c> if VUI is enabled for the <see cref="ContinuousList" />; otherwise, <c>false</c>.
        /// </returns>
        public static bool GetIsContinuousListVuiEnabled(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(IsContinuousListVuiEnabledProperty);
        }

        /// <summary>
        /// Sets a value indicating whether a specified <see cref="ContinuousList" /> instance should have VUI
        /// support enabled.
        /// </summary>
        /// <param name="element">
        /// Specifies a <see cref="ContinuousList" /> to which to apply the property.
        /// </param>
        /// <param name="value">
        /// <c>true</c> to enable VUI; otherwise, <c>false</c>.
        /// </param>
        public static void SetIsContinuousListVuiEnabled(UIElement element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(IsContinuousListVuiEnabledProperty, value);
        }

        private static void OnIsContinuousListVuiEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ContinuousList uiElement = sender as ContinuousList;
            if (uiElement != null)
            {
                bool oldValue = (bool)args.OldValue;
                bool newValue = (bool)args.NewValue;

                if (newValue)
                {
                    // Handlers are attached only on a false-to-true change. Setting true again
                    // just re-evaluates the list without double subscribing.
                    if (!oldValue && uiElement != null)
                    {
                        uiElement.Loaded += new RoutedEventHandler(OnElementLoaded);
                        uiElement.Unloaded += new RoutedEventHandler(OnElementUnloaded);
                    }

                    UpdateContinuousList(uiElement);
                }
                else if (oldValue && uiElement != null)
                {
                    uiElement.Loaded -= new RoutedEventHandler(OnElementLoaded);
                    uiElement.Unloaded -= new RoutedEventHandler(OnElementUnloaded);
                    DeactivateContinuousList(uiElement);
                }
            }
        }

        private static void UpdateContinuousList(ContinuousList continuousList)
        {
            // While navigation or a queued update is in progress, the work is deferred. This keeps
            // all updates in the order they were requested and away from the page teardown.
            if (isNavigating || isUpdatePending)
            {
                QueueUpdate(continuousList);
            }
            else
            {
                bool isActive = GetIsContinuousListVuiEnabled(continuousList);
                if (isActive)
                {
                    List<DependencyObject> parentPath = GetParentPath(continuousList);
                    // An enabled list counts as active only when it is attached under
                    // Application.RootVisual and, if the top ancestor is an XboxApplicationFrame,
                    // inside that frame's current content.
                    isActive = IsUnderRootVisual(parentPath) && IsUnderXboxApplicationFrameContent(parentPath);
                }

                if (isActive)
                {
                    ActivateContinuousList(continuousList);
                }
                else
                {
                    DeactivateContinuousList(continuousList);
                }
            }
        }

        private static void ActivateContinuousList(ContinuousList continuousList)
        {
            if (!activeUiElements.ContainsKey(continuousList))
            {
                activeUiElements.Add(continuousList, continuousList);

                continuousList.ItemsInViewChanged += new EventHandler<ItemsInViewChangedEventArgs>(OnContinuousListItemsInViewChanged);
                System.Collections.Specialized.INotifyCollectionChanged notifyCollectionChanged = continuousList.Items;
                if (notifyCollectionChanged != null)
                {
                    notifyCollectionChanged.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnContinuousListItemsCollectionChanged);
                }

                ActivatePreviousNext(continuousList);
            }
        }

        private static void DeactivateContinuousList(ContinuousList continuousList)
        {
            if (activeUiElements.ContainsKey(continuousList))
            {
                activeUiElements.Remove(continuousList);

                continuousList.ItemsInViewChanged -= new EventHandler<ItemsInViewChangedEventArgs>(OnContinuousListItemsInViewChanged);
                System.Collections.Specialized.INotifyCollectionChanged notifyCollectionChanged = continuousList.Items;
                if (notifyCollectionChanged != null)
                {
                    notifyCollectionChanged.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnContinuousListItemsCollectionChanged);
                }

                // Previous/next are released only while this list still owns them; a pivot that
                // took them over keeps them.
                if (currentPreviousNextOwner == continuousList)
                {
                    DeactivatePreviousNext();
                }
            }
            // Dropped from the queue even when it was not active, so a deferred update cannot
            // reactivate an element that was just turned off.
            pendingUpdateElements.Remove(continuousList);
        }

        private static void OnContinuousListItemsInViewChanged(object sender, ItemsInViewChangedEventArgs args)
        {
            ContinuousList continuousList = sender as ContinuousList;
            if (continuousList != null && activeUiElements.ContainsKey(continuousList))
            {
                // The view handling is deferred to the dispatcher. The element is checked again
                // after the deferral because it may be deactivated in between.
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    OnContinuousListItemsInViewChangedDispatched(sender, args);
                });
            }
        }

        private static void OnContinuousListItemsInViewChangedDispatched(object sender, ItemsInViewChangedEventArgs args)
        {
            if (activeUiElements.ContainsKey(sender as UIElement))
            {
                // Buttons are checked first and activated in a second pass. Every stale button is
                // deactivated and its semantic value released before new ones claim values, so
                // reused labels do not pick up a period suffix.
                List<Button> savedChildrenToActivate = new List<Button>();
                IEnumerable<Button> children = VisualTreeQueryHelper.FindChildrenOfType<Button>(sender as DependencyObject);
                foreach (Button child in children)
                {
                    // CheckOnly evaluates the visual-tree rules without activating, deactivating
                    // or queueing the button.
                    if (UpdateButton(child, UpdateButtonFlags.CheckOnly))
                    {
                        savedChildrenToActivate.Add(child);
                    }
                    else
                    {
                        DeactivateButton(child);
                    }
                }

                // The numbers claim their values at once through the items' bindings, so they are
                // given only after the stale buttons have released theirs.
                ContinuousList continuousList = sender as ContinuousList;
                if (continuousList != null)
                {
                    // Workaround for ContinuousList inability (in this October XDK) to index the default page header to "item 1"
                    int index = 1;
                    if (continuousList.ItemsInView != null)
                    {
                        foreach (object item in continuousList.ItemsInView)
                        {
                            IVuiItemNumberable vuiItemNumberable = item as IVuiItemNumberable;
                            if (vuiItemNumberable != null)
                            {
                                vuiItemNumberable.VUIValue = Localize.ItemX.Format(index);
                                index++;
                            }
                        }
                    }
                }

                foreach (Button child in savedChildrenToActivate)
                {
                    if (isNavigating || isUpdatePending)
                    {
                        QueueUpdate(child);
                    }
                    else
                    {
                        ActivateButton(child);
                    }
                }

                UpdatePreviousNext();
            }
        }

        private static void OnContinuousListItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // Only the list that currently owns previous/next reacts. The collection must be the
            // one currently assigned to Items, since paging availability depends on it.
            ContinuousList continuousList = currentPreviousNextOwner as ContinuousList;
            if (continuousList != null && object.ReferenceEquals(sender, continuousList.Items))
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    UpdatePreviousNext();
                });
            }
        }

        #endregion

        #region Pivot support

        /// <summary>
        /// Gets a value indicating whether a <see cref="Pivot" /> instance should have VUI
        /// support enabled.
        /// </summary>
        /// <param name="element">
        /// Specifies a <see cref="Pivot" /> from which to read the property.
        /// </param>
        /// <returns>
        /// <c>true</c> if VUI is enabled for the <see cref="Pivot" />; otherwise, <c>false</c>.
        /// </returns>
        public static bool GetIsPivotVuiEnabled(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool)element.GetValue(IsPivotVuiEnabledProperty);
        }

        /// <summary>
        /// Sets a value indicating whether a specified <see cref="Pivot" /> instance should have VUI
        /// support enabled.
        /// </summary>
        /// <param name="element">
        /// Specifies a <see cref="Pivot" /> to which to apply the property.
        /// </param>
        /// <param name="value">
        /// <c>true</c> to enable VUI; otherwise, <c>false</c>.
        /// </param>
        public static void SetIsPivotVuiEnabled(UIElement element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(IsPivotVuiEnabledProperty, value);
        }

        /// <summary>
        /// Method to handle change of VuiManager.IsPivotVuiEnabled attached property
        /// value.
        /// </summary>
        /// <param name="sender">
        /// The UIElement for which the attached property has changed value.
        /// </param>
        /// <param name="args">
        /// The event arguments for the value change.
        /// </param>
        public static void OnIsPivotVuiEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            Pivot uiElement = sender as Pivot;
            if (uiElement != null)
            {
                bool oldValue = (bool)args.OldValue;
                bool newValue = (bool)args.NewValue;

                if (newValue)
                {
                    if (!oldValue && uiElement != null)
                    {
                        uiElement.Loaded += new RoutedEventHandler(OnElementLoaded);
                        uiElement.Unloaded += new RoutedEventHandler(OnElementUnloaded);
                    }

                    UpdatePivot(uiElement);
                }
                else if (oldValue && uiElement != null)
                {
                    uiElement.Loaded -= new RoutedEventHandler(OnElementLoaded);
                    uiElement.Unloaded -= new RoutedEventHandler(OnElementUnloaded);
                    DeactivatePivot(uiElement);
                }
            }
        }

        private static void UpdatePivot(Pivot pivot)
        {
            if (isNavigating || isUpdatePending)
            {
                QueueUpdate(pivot);
            }
            else
            {
                bool isActive = GetIsPivotVuiEnabled(pivot);
                if (isActive)
                {
                    List<DependencyObject> parentPath = GetParentPath(pivot);
                    isActive = IsUnderRootVisual(parentPath) && IsUnderXboxApplicationFrameContent(parentPath);
                }

                if (isActive)
                {
                    ActivatePivot(pivot);
                }
                else
                {
                    DeactivatePivot(pivot);
                }
            }
        }

        private static void ActivatePivot(Pivot pivot)
        {
            if (!activeUiElements.ContainsKey(pivot))
            {
                activeUiElements.Add(pivot, pivot);

                pivot.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnPivotSelectionChanged);

                // The pivot takes over previous/next from any earlier owner, and its page headers
                // become spoken commands.
                ActivatePreviousNext(pivot);

                foreach (PivotItem pivotItem in pivot.Items)
                {
                    string header = pivotItem.Header.ToString();
                    string cleanedHeader;
                    string semanticValue = GetUniqueSemanticValue(header, out cleanedHeader);
                    // Add throws on duplicates. GetUniqueSemanticValue guarantees the value is not
                    // already active.
                    activeSemanticValues.Add(semanticValue, semanticValue);
                    AddPhraseToGrammar(semanticValue, cleanedHeader);

                    pivotItem.VuiCommand = new VuiCommand
                    {
                        DisplayText = header,
                        SemanticValue = semanticValue,
                        Persistence = VuiPersistence.AlwaysInactiveDuringSuppression
                    };
                }
            }
        }

        private static void DeactivatePivot(Pivot pivot)
        {
            if (activeUiElements.ContainsKey(pivot))
            {
                activeUiElements.Remove(pivot);
                pivot.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(OnPivotSelectionChanged);

                // Previous/next are released only while this pivot still owns them; a list that
                // took them over keeps them.
                if (currentPreviousNextOwner == pivot)
                {
                    DeactivatePreviousNext();
                }

                foreach (PivotItem pivotItem in pivot.Items)
                {
                    if (pivotItem.VuiCommand != null)
                    {
                        // Only items that received a command are released. Items added after
                        // activation have none to release.
                        activeSemanticValues.Remove(pivotItem.VuiCommand.SemanticValue);
                        pivotItem.VuiCommand = null;
                    }
                }
            }
            pendingUpdateElements.Remove(pivot);
        }

        private static void OnPivotSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            Pivot pivot = sender as Pivot;
            if (activeUiElements.ContainsKey(pivot))
            {
                // Buttons on the pages that left the selection are deactivated before buttons on
                // the new page are evaluated, so freed labels can be reused without a suffix.
                foreach (PivotItem pivotItem in args.RemovedItems)
                {
                    IEnumerable<Button> children = VisualTreeQueryHelper.FindChildrenOfType<Button>(pivotItem);
                    foreach (Button child in children)
                    {
                        DeactivateButton(child);
                    }

                }

                foreach (PivotItem pivotItem in args.AddedItems)
                {
                    IEnumerable<Button> children = VisualTreeQueryHelper.FindChildrenOfType<Button>(pivotItem);
                    foreach (Button child in children)
                    {
                        UpdateButton(child, UpdateButtonFlags.PivotSelected);
                    }

                }

                UpdatePreviousNext();
            }
        }

        #endregion

        #region Button support

        /// <summary>
        /// Gets the VUI semantic text value for this element.
        /// </summary>
        /// <param name="element">
        /// Specifies a <see cref="Button" /> from which to read the property.
        /// </param>
        /// <returns>
        /// The VUI text assigned to the <see cref="Button" />, if any; otherwise, <c>null</c>.
        /// </returns>
        public static string GetVuiValue(Button element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (string)element.GetValue(VuiValueProperty);
        }

        /// <summary>
        /// Sets the VUI semantic text value for this element.
        /// </summary>
        /// <param name="element">
        /// Specifies a <see cref="Button" /> to which to apply the property.
        /// </param>
        /// <param name="value">
        /// A string can be used as the VUI semantic text of <paramref name="element" />.
        /// </param>
        public static void SetVuiValue(Button element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(VuiValueProperty, value);
        }

        private static string TrimVuiValue(string vuiValue)
        {
            if (vuiValue != null)
            {
                vuiValue = vuiValue.Trim();
                if (vuiValue.Length == 0)
                {
                    vuiValue = null;
                }
            }
            return vuiValue;
        }

        private static void OnVuiValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            Button uiElement = sender as Button;
            if (uiElement != null)
            {
                string oldValue = TrimVuiValue(args.OldValue as string);
                string newValue = TrimVuiValue(args.NewValue as string);

                // The values are trimmed first, so a whitespace-only VuiValue counts as unset.
                // Changing from one label to another deactivates the button so it re-registers
                // under the new label.
                if (newValue != null)
                {
                    if (oldValue == null)
                    {
                        uiElement.Loaded += new RoutedEventHandler(OnElementLoaded);
                        // Focus follows a click, including clicks raised by voice commands.
                        uiElement.Click += new RoutedEventHandler(ButtonClicked);
                        uiElement.Unloaded += new RoutedEventHandler(OnElementUnloaded);
                    }
                    else
                    {
                        DeactivateButton(uiElement);
                    }

                    UpdateButton(uiElement, UpdateButtonFlags.Default);
                }
                else if (oldValue != null)
                {
                    uiElement.Loaded -= new RoutedEventHandler(OnElementLoaded);
                    uiElement.Click -= new RoutedEventHandler(ButtonClicked);
                    uiElement.Unloaded -= new RoutedEventHandler(OnElementUnloaded);
                    DeactivateButton(uiElement);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether VUI semantic text disambiguation is enabled for the element.
        /// </summary>
        /// <param name="button">
        /// Specifies a <see cref="Button" /> from which to read the property.
        /// </param>
        /// <returns>
        /// <c>true</c> to enable disambiguation; otherwise, false.
        /// </returns>
        public static bool GetIsDisambiguationEnabled(Button button)
        {
            if (button == null)
            {
                throw new ArgumentNullException("button");
            }

            return (bool)button.GetValue(IsDisambiguationEnabledProperty);
        }


        /// <summary>
        /// Sets a value indicating whether VUI semantic text disambiguation is enabled for the element.
        /// </summary>
        /// <param name="button">
        /// Specifies a <see cref="Button" /> to which to apply the property.
        /// </param>
        /// <param name="isDisambiguationEnabled">
        /// <c>true</c> to enable disambiguation; otherwise, false.
        /// </param>
        public static void SetIsDisambiguationEnabled(Button button, bool isDisambiguationEnabled)
        {
            if (button == null)
            {
                throw new ArgumentNullException("button");
            }

            button.SetValue(IsDisambiguationEnabledProperty, isDisambiguationEnabled);

            // Pushes the value straight to an already wrapped command. The property-changed
            // callback does the same, but it only fires when the value actually changes.
            VuiCommand command = button.Command as VuiCommand;
            if (command != null)
            {
                command.IsDisambiguationEnabled = isDisambiguationEnabled;
            }
        }

        private static void OnIsDisambiguationEnabledPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            Button uiElement = sender as Button;
            if (uiElement != null)
            {
                VuiCommand command = uiElement.Command as VuiCommand;
                if (command != null)
                {
                    command.IsDisambiguationEnabled = (bool)args.NewValue;
                }
            }
        }

        private static void ButtonClicked(object sender, RoutedEventArgs e)
        {
            Button uiElement = (Button)sender;
            uiElement.Focus();
        }

        /// <summary>
        /// Decides whether a button with a VuiValue should be voice-active by walking its
        /// ancestors. Returns that decision. Unless CheckOnly is set, it also applies the decision,
        /// or queues the button and returns false during navigation or a pending update.
        /// </summary>
        private static bool UpdateButton(Button button, UpdateButtonFlags flags)
        {
            if ((flags & UpdateButtonFlags.CheckOnly) == 0)
            {
                if (isNavigating || isUpdatePending)
                {
                    QueueUpdate(button);
                    return false;
                }
            }

            List<DependencyObject> parentPath = new List<DependencyObject>();

            // First make sure the child element needs to be VUI-activated.
            parentPath.Add(button);
            // parentPath grows as the walk climbs. Each ancestor check can therefore ask whether a
            // container lies between the button and that ancestor.
            bool isActive = (null != GetVuiValue(button));

            for (DependencyObject obj = VisualTreeHelper.GetParent(button); isActive && obj != null; obj = VisualTreeHelper.GetParent(obj))
            {
                parentPath.Add(obj);
                if (obj is ContinuousList)
                {
                    ContinuousList continuousList = obj as ContinuousList;
                    isActive = GetIsContinuousListVuiEnabled(continuousList);
                    // Inside an enabled list, the button must sit in the container of an item
                    // currently in view, unless ContinuousListInView says this is already known.
                    if (isActive && (flags & UpdateButtonFlags.ContinuousListInView) == 0)
                    {
                        bool child = false;
                        foreach (object item in continuousList.ItemsInView)
                        {
                            if (continuousList.ItemContainerGenerator != null)
                            {
                                DependencyObject container = continuousList.ItemContainerGenerator.ContainerFromItem(item);
                                child = container != null && ParentPathContainsObject(parentPath, container, 0, parentPath.Count);
                            }
                            if (child)
                            {
                                break;
                            }
                        }
                        isActive = child;
                    }
                }
                else if (obj is Pivot)
                {
                    Pivot pivot = obj as Pivot;
                    isActive = GetIsPivotVuiEnabled(pivot);
                    // Inside an enabled pivot, only buttons within the selected item's container
                    // are active. PivotSelected skips this check when the caller is handling a
                    // selection change.
                    if (isActive && (flags & UpdateButtonFlags.PivotSelected) == 0 && GetIsPivotVuiEnabled(pivot) && pivot.ItemContainerGenerator != null)
                    {
                        DependencyObject container = pivot.ItemContainerGenerator.ContainerFromItem(pivot.SelectedItem);
                        isActive = container != null && ParentPathContainsObject(parentPath, container, 0, parentPath.Count);
                    }
                }
                else if (obj is XboxApplicationFrame)
                {
                    XboxApplicationFrame frame = obj as XboxApplicationFrame;
                    DependencyObject content = frame.Content as DependencyObject;
                    // A frame's previous content can still be in the tree during navigation. Only
                    // the current content counts, and a frame with none has none to be under.
                    if (content == null || !ParentPathContainsObject(parentPath, content, 0, parentPath.Count))
                    {
                        isActive = false;
                    }
                }
                else if (obj is IVuiElementHost)
                {
                    IVuiElementHost host = obj as IVuiElementHost;
                    // Hosts decide for themselves. The index passed is that of the host itself,
                    // the last entry added to the path.
                    isActive = host.IsElementVuiActive(button, parentPath, parentPath.Count - 1);
                }
            }

            // The walk ends at the topmost ancestor, so this checks that the button is attached to
            // the live root visual.
            if (isActive)
            {
                isActive = IsUnderRootVisual(parentPath);
            }

            if ((flags & UpdateButtonFlags.CheckOnly) == 0)
            {
                if (isActive)
                {
                    ActivateButton(button);
                }
                else
                {
                    DeactivateButton(button);
                }
            }

            return isActive;
        }

        private static void ActivateButton(Button button)
        {
            if (!activeUiElements.ContainsKey(button))
            {
                activeUiElements.Add(button, button);

                // An element is marked active even if its label produces no command, so
                // deactivation still removes it.
                ActivateButtonCommand(button);
            }
        }

        private static void DeactivateButton(Button button)
        {
            if (activeUiElements.ContainsKey(button))
            {
                activeUiElements.Remove(button);

                DeactivateButtonCommand(button);
            }
            pendingUpdateElements.Remove(button);
        }

        private static void ActivateButtonCommand(Button button)
        {
            string displayText = button.GetValue(VuiValueProperty) as string;
            string semanticValue;
            string cleanedDisplayText;
            semanticValue = GetUniqueSemanticValue(displayText, out cleanedDisplayText);
            // The command is wrapped only when the label, its cleaned form and the unique value
            // are all non-empty. A label that cleans to nothing leaves the button's command
            // untouched.
            if (!String.IsNullOrEmpty(displayText) && !String.IsNullOrEmpty(cleanedDisplayText) && !string.IsNullOrEmpty(semanticValue))
            {
                VuiCommand wrapperCommand = new VuiCommand()
                                            {
                                                SemanticValue = semanticValue,
                                                DisplayText = displayText,
                                                Persistence = VuiPersistence.AlwaysInactiveDuringSuppression,
                                                IsDisambiguationEnabled = GetIsDisambiguationEnabled(button)
                                            };

                activeSemanticValues.Add(semanticValue, semanticValue);
                AddPhraseToGrammar(semanticValue, cleanedDisplayText);

                // The original command is kept inside the wrapper, and DeactivateButtonCommand
                // restores it. Activation and deactivation must therefore stay paired, or wrappers
                // would nest.
                wrapperCommand.TargetCommand = button.Command;
                button.Command = wrapperCommand;
            }
        }

        private static void DeactivateButtonCommand(Button button)
        {
            VuiCommand vuiCommand = button.Command as VuiCommand;
            if (vuiCommand != null)
            {
                // Releases only the semantic value. The grammar stays loaded until the next
                // navigation unloads all grammars.
                activeSemanticValues.Remove(vuiCommand.SemanticValue);
                button.Command = vuiCommand.TargetCommand;
            }
        }
        #endregion

        private static string GetUniqueSemanticValue(string displayText, out string cleanedDisplayText)
        {
            cleanedDisplayText = VuiTextHelper.DisplayTextToSemanticText(displayText);
            string semanticValue = cleanedDisplayText;
            // A spoken value already in use by another active element gets a period appended until
            // it is unique. For example, two buttons labelled "Play" produce "Play" and "Play.",
            // so both keep separate commands in activeSemanticValues, which rejects duplicate
            // keys.
            while (activeSemanticValues.ContainsKey(semanticValue))
            {
                semanticValue = semanticValue + ".";
            }
            return semanticValue;
        }

        private static void AddPhraseToGrammar(string semanticValue, string displayText)
        {
            // Only one grammar is loaded per semantic value. Values matching a built-in
            // VuiCommands phrase, compared in upper case, are skipped so a label such as "next"
            // does not load a second grammar for a phrase the bar already recognizes.
            if (!string.IsNullOrEmpty(semanticValue) && !string.IsNullOrEmpty(displayText) && !loadedGrammarsBySemantic.ContainsKey(semanticValue) && !builtInSemanticVuiPhrases.ContainsKey(semanticValue.ToUpperInvariant()))
            {
                // Recognition is stopped around the grammar load and started again afterwards, so
                // loading happens while the recognizer is idle.
                VuiBar.Current.StopRecognition();
                VuiGrammar grammar = new VuiGrammar();
                grammar.AddPhrase(displayText, semanticValue);
                VuiBar.Current.LoadGrammar(grammar);
                loadedGrammarsBySemantic.Add(semanticValue, grammar);
                VuiBar.Current.StartRecognition();
            }
        }

        private static Dictionary<string, string> CreateMapOfSemanticVuiPhrases()
        {
            Dictionary<string, string> map = new Dictionary<string, string>();

            // Collects the semantic values of every public static VuiCommand property on
            // VuiCommands. This runs once, from the static field initializer.
            PropertyInfo[] properties = typeof(VuiCommands).GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (property.PropertyType == typeof(VuiCommand))
                {
                    VuiCommand voiceAttributeCommand = property.GetValue(null, null) as VuiCommand;
                    if (voiceAttributeCommand != null)
                    {
                        // Keys are upper-cased with the invariant culture so that
                        // AddPhraseToGrammar can match built-in phrases whatever their case. Two
                        // built-in commands with the same semantic value would make Add throw when
                        // the static field is initialized.
                        map.Add(voiceAttributeCommand.SemanticValue.ToUpperInvariant(), voiceAttributeCommand.SemanticValue.ToUpperInvariant());
                    }
                }
            }
            return map;
        }

        /// <summary>
        /// Returns a path of hierarchical dependency objects from the element to the root of the application.
        /// </summary>
        /// <param name="obj">
        /// The dependency object for which to return the parent path.
        /// </param>
        /// <returns>
        /// The parent path is a list of one or more dependency objects starting with 
        /// <paramref name="obj" /> and ending with its topmost visual ancestor.
        /// </returns>
        public static List<DependencyObject> GetParentPath(DependencyObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            List<DependencyObject> parentPath = new List<DependencyObject>();
            // Always includes obj itself, so the path has at least one entry.
            do
            {
                parentPath.Add(obj);
                obj = VisualTreeHelper.GetParent(obj);
            }
            while (obj != null);

            return parentPath;
        }

        /// <summary>
        /// Determines whether a parent path checks back to the root visual for the application.
        /// </summary>
        /// <param name="parentPath">
        /// The path to check against the root visual.
        /// </param>
        /// <returns>
        /// <c>true</c> if <paramref name="parentPath" /> is under the root visual; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsUnderRootVisual(IList<DependencyObject> parentPath)
        {
            // Compares by reference against the last path entry. A path whose top ancestor is not
            // RootVisual is detached or belongs to another tree. The path must not be empty.
            return object.ReferenceEquals(Application.Current.RootVisual, parentPath[parentPath.Count - 1]);
        }

        /// <summary>
        /// Determines whether a parent path is getting content from an <see cref="XboxApplicationFrame" /> that is its root (if any).
        /// </summary>
        /// <param name="parentPath">
        /// The path to check against the content of <see cref="XboxApplicationFrame" /> that is the frame for the path.
        /// </param>
        /// <returns>
        /// <c>true</c> if the root of <paramref name="parentPath" /> is not an <see cref="XboxApplicationFrame" />, or if
        /// the path contains the content of that frame; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsUnderXboxApplicationFrameContent(IList<DependencyObject> parentPath)
        {
            bool isUnderXboxApplicationFrameContent = true;
            // Paths whose root is not a frame are accepted as they are.
            XboxApplicationFrame xboxApplicationFrame = parentPath[parentPath.Count - 1] as XboxApplicationFrame;
            if (xboxApplicationFrame != null)
            {
                isUnderXboxApplicationFrameContent = false;
                DependencyObject content = xboxApplicationFrame.Content as DependencyObject;
                if (content != null)
                {
                    isUnderXboxApplicationFrameContent = ParentPathContainsObject(parentPath, content);
                }
            }
            return isUnderXboxApplicationFrameContent;
        }

        /// <summary>
        /// Determines if an object is in a parent path.
        /// </summary>
        /// <param name="parentPath">
        /// The path to check on.
        /// </param>
        /// <param name="obj">
        /// The object to check for.
        /// </param>
        /// <returns>
        /// <c>true</c> if the parent path contains <paramref name="obj" />; otherwise, <c>false</c>.
        /// </returns>
        public static bool ParentPathContainsObject(IList<DependencyObject> parentPath, DependencyObject obj)
        {
            return ParentPathContainsObject(parentPath, obj, 0, parentPath.Count);
        }

        /// <summary>
        /// Determines if an object is in a specified starting segment of a parent path.
        /// </summary>
        /// <param name="parentPath">
        /// The path to check on.
        /// </param>
        /// <param name="obj">
        /// The object to check for.
        /// </param>
        /// <param name="start">
        /// The index at which to start checking the path. 
        /// </param>
        /// <param name="count">
        /// The number of elements to check through.
        /// </param>
        /// <returns>
        /// <c>true</c> if the parent path contains <paramref name="obj" /> in the specified range;
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool ParentPathContainsObject(IList<DependencyObject> parentPath, DependencyObject obj, int start, int count)
        {
            if (parentPath == null)
            {
                throw new ArgumentNullException("parentPath");
            }

            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            bool found = false;
            int end = start + count;
            // Scans from the far end of the range back to start, so the loop body stays empty and
            // the condition does the work. Each pass compares one entry and then steps back; the
            // loop stops on the first match or after checking index start. An empty range (count
            // 0) checks nothing and returns false.
            for (int index = end - 1; !found && index >= start; found = object.ReferenceEquals(parentPath[index], obj), index--)
            {
            }

            return found;
        }
    }
}
