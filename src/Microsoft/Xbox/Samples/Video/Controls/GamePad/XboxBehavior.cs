/*
 * Attaches to a XAML element and forwards gamepad focus, voice (VUI), Kinect button, legend and
 * sound settings to the helper managers and services that act on that element. Each dependency
 * property has a change callback that pushes the new value to the matching manager once the
 * behavior is attached; before that, most callbacks return early and the value simply stays
 * stored. OnAttached then reads the stored values and applies those that are set (true, or a
 * non-empty name) to the associated object, checking the element's type before each step. VUI text
 * can come from a literal string, a localization key or a live Binding, and the listenerVuiBinding
 * field carries the Binding state between the change callback, OnAttached and the listener's
 * handler.
 */
using Expression.Samples.Interactivity.DataHelpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;
using Microsoft.Xbox.Controls;
using Microsoft.Xbox.Input;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Common.Logging;
using Microsoft.Xbox.Samples.Video.Controls.KinectHelpers;
using Microsoft.Xbox.Samples.Video.Controls.Managers;
using Microsoft.Xbox.Samples.Video.Controls.Vui;
using Localization = Microsoft.Xbox.Samples.Video.Common.Resources.Localization;
using Microsoft.Xbox.Samples.Video.Services.Legend;
using Microsoft.Xbox.Samples.Video.Services.Sound;

namespace Microsoft.Xbox.Samples.Video.Controls.GamePad
{
    /// <summary>
    /// Xbox Behaviors.
    /// </summary>
    public class XboxBehavior : Behavior<FrameworkElement>
    {
        #region Dependency Properties.
        /// <summary>
        /// Identifies the IsContinuousListVuiEnabled dependency property.
        /// </summary>
        public static readonly DependencyProperty IsContinuousListVuiEnabledProperty =
                DependencyProperty.Register("IsContinuousListVuiEnabled", typeof(bool), typeof(XboxBehavior), new PropertyMetadata(false, OnIsContinuousListVuiEnabledPropertyChanged));

        /// <summary>
        /// Identifies the IsPivotVuiEnabled dependency property.
        /// </summary>
        public static readonly DependencyProperty IsPivotVuiEnabledProperty =
                DependencyProperty.Register("IsPivotVuiEnabled", typeof(bool), typeof(XboxBehavior), new PropertyMetadata(false, OnIsPivotVuiEnabledPropertyChanged));

        /// <summary>
        /// Identifies the StartFocusControlName dependency property.
        /// </summary>
        public static readonly DependencyProperty StartFocusControlNameProperty =
            DependencyProperty.Register("StartFocusControlName", typeof(string), typeof(XboxBehavior), new PropertyMetadata(null, OnStartFocusControlNamePropertyChanged));

        /// <summary>
        /// Identifies the GamePadDownControlName dependency property.
        /// </summary>
        public static readonly DependencyProperty GamePadDownControlNameProperty =
            DependencyProperty.Register("GamePadDownControlName", typeof(string), typeof(XboxBehavior), new PropertyMetadata(null, OnGamePadDownControlNamePropertyChanged));

        /// <summary>
        /// Identifies the GamePadUpControlName dependency property.
        /// </summary>
        public static readonly DependencyProperty GamePadUpControlNameProperty =
            DependencyProperty.Register("GamePadUpControlName", typeof(string), typeof(XboxBehavior), new PropertyMetadata(null, OnGamePadUpControlNamePropertyChanged));

        /// <summary>
        /// Identifies the GamePadLeftControlName dependency property.
        /// </summary>
        public static readonly DependencyProperty GamePadLeftControlNameProperty =
            DependencyProperty.Register("GamePadLeftControlName", typeof(string), typeof(XboxBehavior), new PropertyMetadata(null, OnGamePadLeftControlNamePropertyChanged));

        /// <summary>
        /// Identifies the GamePadRightControlName dependency property.
        /// </summary>
        public static readonly DependencyProperty GamePadRightControlNameProperty =
            DependencyProperty.Register("GamePadRightControlName", typeof(string), typeof(XboxBehavior), new PropertyMetadata(null, OnGamePadRightControlNamePropertyChanged));

        /// <summary>
        /// Identifies the IsTopLevelViewForFocus dependency property.
        /// </summary>
        public static readonly DependencyProperty IsTopLevelViewForFocusProperty =
            DependencyProperty.Register("IsTopLevelViewForFocus", typeof(bool), typeof(XboxBehavior), new PropertyMetadata(false, OnIsTopLevelViewForFocusPropertyChanged));

        /// <summary>
        /// Identifies the IsGridFocusHelperEnabled dependency property.
        /// </summary>
        public static readonly DependencyProperty IsGridFocusHelperEnabledProperty =
            DependencyProperty.Register("IsGridFocusHelperEnabled", typeof(bool), typeof(XboxBehavior), new PropertyMetadata(false, OnIsGridFocusHelperEnabledPropertyChanged));

        /// <summary>
        /// Identifies the IsPivotControl dependency property.
        /// </summary>
        public static readonly DependencyProperty IsPivotControlProperty =
            DependencyProperty.Register("IsPivotControl", typeof(bool), typeof(XboxBehavior), new PropertyMetadata(false, OnIsPivotControlPropertyChanged));

        /// <summary>
        /// Identifies the VuiValue dependency property.
        /// </summary>
        public static readonly DependencyProperty VuiValueProperty =
            DependencyProperty.Register("VuiValue", typeof(object), typeof(XboxBehavior), new PropertyMetadata(null, OnVuiValuePropertyChanged));
                
        /// <summary>
        /// Identifies the VuiBinding property. Use this property instead of VuiValueProperty for binding.
        /// </summary>
        public static readonly DependencyProperty VuiBindingProperty =
            DependencyProperty.Register("VuiBinding", typeof(Binding), typeof(XboxBehavior), new PropertyMetadata(null, OnVuiBindingPropertyChangedCallback));

        /// <summary>
        /// Identifies the VuiValueKey property.
        /// </summary>
        public static readonly DependencyProperty VuiValueKeyProperty =
            DependencyProperty.Register("VuiValueKey", typeof(string), typeof(XboxBehavior), new PropertyMetadata(null, OnVuiValueKeyPropertyChanged));

        /// <summary>
        /// Identifies the LegendAButtonTextLocalizationKey property.
        /// </summary>
        public static readonly DependencyProperty LegendAButtonTextLocalizationKeyProperty =
            DependencyProperty.Register("LegendAButtonTextLocalizationKey", typeof(string), typeof(XboxBehavior), new PropertyMetadata(null, OnLegendAButtonTextLocalizationKeyPropertyChanged));

        /// <summary>
        /// Identifies the HasFocusRetention dependency property.
        /// </summary>
        public static readonly DependencyProperty HasFocusRetentionProperty =
            DependencyProperty.Register("HasFocusRetention", typeof(bool), typeof(XboxBehavior), new PropertyMetadata(false, OnHasFocusRetentionPropertyChanged));

        /// <summary>
        /// Identifies the IsSmallButton dependency property.
        /// </summary>
        public static readonly DependencyProperty IsSmallButtonProperty =
            DependencyProperty.Register("IsSmallButton", typeof(bool), typeof(XboxBehavior), new PropertyMetadata(false, OnIsSmallButtonPropertyChanged));

        /// <summary>
        /// Identifies the IsBackButton dependency property.
        /// </summary>
        public static readonly DependencyProperty IsBackButtonProperty =
           DependencyProperty.Register("IsBackButton", typeof(bool), typeof(XboxBehavior), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the IsExitButton dependency property.
        /// </summary>
        public static readonly DependencyProperty IsExitButtonProperty =
           DependencyProperty.Register("IsExitButton", typeof(bool), typeof(XboxBehavior), new PropertyMetadata(false));

        #endregion Dependency Properties.

        #region Private Members
        /// <summary>
        /// Created lazily by the VuiBinding change callback the first time a non-null Binding is
        /// set, and dropped again when VuiBinding is cleared. OnAttached points its Element at the
        /// associated object, and the static change handler reads that Element to find the button
        /// to update.
        /// </summary>
        private BindingListener listenerVuiBinding;
        #endregion Private Members
 
        /// <summary>
        /// Initializes a new instance of the <see cref="XboxBehavior" /> class.
        /// </summary>
        public XboxBehavior()
        {
        }

        /// <summary>
        /// Forwarded to VuiManager.SetIsContinuousListVuiEnabled. OnAttached applies it only when
        /// it is true and the element is a ContinuousList, while the change callback passes the
        /// value to the associated object whatever its type.
        /// </summary>
        [System.ComponentModel.Category("VUI - Voice User Interface")]
        public bool IsContinuousListVuiEnabled
        {
            get
            {
                return (bool)this.GetValue(XboxBehavior.IsContinuousListVuiEnabledProperty);
            }

            set
            {
                this.SetValue(XboxBehavior.IsContinuousListVuiEnabledProperty, value);
            }
        }

        /// <summary>
        /// Called when [is continuous list vui enabled property changed].
        /// </summary>
        /// <param name="d">The control.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnIsContinuousListVuiEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A change can arrive before the behavior is attached. With no associated object the
            // value stays stored in the dependency property, and OnAttached applies it later.
            if ((d as XboxBehavior).AssociatedObject == null)
            {
                return;
            }

            FrameworkElement element = (d as XboxBehavior).AssociatedObject;
            bool newValue = (bool)e.NewValue;
            // Unlike OnAttached, this forwards false as well, so turning the flag off after
            // attachment still reaches VuiManager.
            VuiManager.SetIsContinuousListVuiEnabled(element, newValue);
        }

        /// <summary>
        /// Forwarded to VuiManager.SetIsPivotVuiEnabled. OnAttached applies it only when it is true
        /// and the element is a Pivot; the change callback forwards any value to whatever element
        /// is attached.
        /// </summary>
        [System.ComponentModel.Category("VUI - Voice User Interface")]
        public bool IsPivotVuiEnabled
        {
            get
            {
                return (bool)this.GetValue(XboxBehavior.IsPivotVuiEnabledProperty);
            }

            set
            {
                this.SetValue(XboxBehavior.IsPivotVuiEnabledProperty, value);
            }
        }

        /// <summary>
        /// Called when IsPivotVuiEnabledProperty value changed.
        /// </summary>
        /// <param name="d">The control.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnIsPivotVuiEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((d as XboxBehavior).AssociatedObject == null)
            {
                return;
            }

            FrameworkElement element = (d as XboxBehavior).AssociatedObject;
            bool newValue = (bool)e.NewValue;
            VuiManager.SetIsPivotVuiEnabled(element, newValue);
        }

        /// <summary>
        /// Passed to GamePadFocusManager.SetStartFocusControlName on the associated element.
        /// OnAttached skips null or empty names, while the change callback forwards them.
        /// </summary>
        [System.ComponentModel.Category("Focus Management")]
        public string StartFocusControlName
        {
            get
            {
                return this.GetValue(XboxBehavior.StartFocusControlNameProperty) as string;
            }

            set
            {
                this.SetValue(XboxBehavior.StartFocusControlNameProperty, value);
            }
        }

        /// <summary>
        /// Called when [start focus control name property changed].
        /// </summary>
        /// <param name="d">The object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnStartFocusControlNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Callbacks are static, so the behavior instance is recovered from d before its
            // associated object is read.
            XboxBehavior behavior = d as XboxBehavior;

            if (behavior.AssociatedObject == null)
            {
                return;
            }

            UIElement element = behavior.AssociatedObject;
            string newName = e.NewValue as string;
            // A null NewValue, meaning the property was cleared, is forwarded as null rather than
            // skipped.
            GamePadFocusManager.SetStartFocusControlName(element, newName);
        }

        /// <summary>
        /// The four GamePad*ControlName properties share one pattern: each holds a control name
        /// that is handed to the matching GamePadFocusManager setter for the associated element.
        /// This happens immediately if the behavior is attached, otherwise in OnAttached when the
        /// name is non-empty.
        /// </summary>
        [System.ComponentModel.Category("Focus Management")]
        public string GamePadDownControlName
        {
            get
            {
                return this.GetValue(XboxBehavior.GamePadDownControlNameProperty) as string;
            }

            set
            {
                this.SetValue(XboxBehavior.GamePadDownControlNameProperty, value);
            }
        }

        /// <summary>
        /// Called when [game pad down control name property changed].
        /// </summary>
        /// <param name="d">The object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnGamePadDownControlNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XboxBehavior behavior = d as XboxBehavior;

            if (behavior.AssociatedObject == null)
            {
                return;
            }

            UIElement element = behavior.AssociatedObject;
            string newName = e.NewValue as string;
            GamePadFocusManager.SetGamePadDownControlName(element, newName);
        }

        [System.ComponentModel.Category("Focus Management")]
        public string GamePadUpControlName
        {
            get
            {
                return this.GetValue(XboxBehavior.GamePadUpControlNameProperty) as string;
            }

            set
            {
                this.SetValue(XboxBehavior.GamePadUpControlNameProperty, value);
            }
        }

        /// <summary>
        /// Called when [game pad up control name property changed].
        /// </summary>
        /// <param name="d">The object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnGamePadUpControlNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XboxBehavior behavior = d as XboxBehavior;

            if (behavior.AssociatedObject == null)
            {
                return;
            }

            UIElement element = behavior.AssociatedObject;
            string newName = e.NewValue as string;
            GamePadFocusManager.SetGamePadUpControlName(element, newName);
        }

        [System.ComponentModel.Category("Focus Management")]
        public string GamePadLeftControlName
        {
            get
            {
                return this.GetValue(XboxBehavior.GamePadLeftControlNameProperty) as string;
            }

            set
            {
                this.SetValue(XboxBehavior.GamePadLeftControlNameProperty, value);
            }
        }

        /// <summary>
        /// Called when [game pad left control name property changed].
        /// </summary>
        /// <param name="d">The object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnGamePadLeftControlNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XboxBehavior behavior = d as XboxBehavior;

            if (behavior.AssociatedObject == null)
            {
                return;
            }

            UIElement element = behavior.AssociatedObject;
            string newName = e.NewValue as string;
            GamePadFocusManager.SetGamePadLeftControlName(element, newName);
        }

        [System.ComponentModel.Category("Focus Management")]
        public string GamePadRightControlName
        {
            get
            {
                return this.GetValue(XboxBehavior.GamePadRightControlNameProperty) as string;
            }

            set
            {
                this.SetValue(XboxBehavior.GamePadRightControlNameProperty, value);
            }
        }

        /// <summary>
        /// Called when [game pad right control name property changed].
        /// </summary>
        /// <param name="d">The object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnGamePadRightControlNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XboxBehavior behavior = d as XboxBehavior;

            if (behavior.AssociatedObject == null)
            {
                return;
            }

            UIElement element = behavior.AssociatedObject;
            string newName = e.NewValue as string;
            GamePadFocusManager.SetGamePadRightControlName(element, newName);
        }

        /// <summary>
        /// Forwarded to GamePadFocusManager.SetIsTopLevelViewForFocus. OnAttached applies it only
        /// when it is true; the change callback forwards both true and false.
        /// </summary>
        [System.ComponentModel.Category("Focus Management")]
        public bool IsTopLevelViewForFocus
        {
            get
            {
                return (bool)this.GetValue(XboxBehavior.IsTopLevelViewForFocusProperty);
            }

            set
            {
                this.SetValue(XboxBehavior.IsTopLevelViewForFocusProperty, value);
            }
        }

        /// <summary>
        /// Called when IsTopLevelViewForFocusProperty value changed.
        /// </summary>
        /// <param name="d">The sender.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnIsTopLevelViewForFocusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XboxBehavior behavior = d as XboxBehavior;

            if (behavior.AssociatedObject == null)
            {
                return;
            }

            FrameworkElement element = behavior.AssociatedObject;
            bool newValue = (bool)e.NewValue;
            GamePadFocusManager.SetIsTopLevelViewForFocus(element, newValue);
        }

        /// <summary>
        /// Valid only when the associated object is a Grid. Both the change callback and OnAttached
        /// throw for any other element type, but with different exception types.
        /// </summary>
        [System.ComponentModel.Category("Focus Management")]
        public bool IsGridFocusHelperEnabled
        {
            get
            {
                return (bool)this.GetValue(XboxBehavior.IsGridFocusHelperEnabledProperty);
            }

            set
            {
                this.SetValue(XboxBehavior.IsGridFocusHelperEnabledProperty, value);
            }
        }

        /// <summary>
        /// Called when IsGridFocusHelperEnabled value changed.
        /// </summary>
        /// <param name="d">The sender.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnIsGridFocusHelperEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XboxBehavior behavior = d as XboxBehavior;

            if (behavior.AssociatedObject == null)
            {
                return;
            }

            // The ArgumentException below propagates out of the SetValue call that changed the
            // property, because this callback has no catch. The same misuse inside OnAttached is
            // caught and only logged.
            var grid = behavior.AssociatedObject as Grid;

            if (grid != null)
            {
                bool newValue = (bool)e.NewValue;
                // Both true and false are forwarded here, whereas OnAttached only ever sets true.
                GridFocusHelper.SetIsFocusTarget(grid, newValue);
            }
            else
            {
                throw new ArgumentException("IsGridFocusHelperEnabled property can be only set on Grid.");
            }
        }

        /// <summary>
        /// Forwarded to PivotManager.SetIsPivotControl. OnAttached applies it only when it is true
        /// and the element is a Pivot.
        /// </summary>
        [System.ComponentModel.Category("Focus Management")]
        public bool IsPivotControl
        {
            get
            {
                return (bool)this.GetValue(XboxBehavior.IsPivotControlProperty);
            }

            set
            {
                this.SetValue(XboxBehavior.IsPivotControlProperty, value);
            }
        }

        /// <summary>
        /// Called when IsPivotControl property value changed.
        /// </summary>
        /// <param name="d">The sender.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnIsPivotControlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XboxBehavior behavior = d as XboxBehavior;

            if (behavior.AssociatedObject == null)
            {
                return;
            }

            Pivot pivot = behavior.AssociatedObject as Pivot;
            bool newValue = (bool)e.NewValue;
            PivotManager.SetIsPivotControl(pivot, newValue);
        }


        /// <summary>
        /// Gets/sets the VuiValue property.
        /// </summary>
        [System.ComponentModel.Category("VUI - Voice User Interface")]
        public string VuiValue
        {
            get
            {
                return (string)this.GetValue(XboxBehavior.VuiValueProperty);
            }

            set
            {
                this.SetValue(XboxBehavior.VuiValueProperty, value);
            }
        }

        /// <summary>
        /// Called when VuiValueProperty value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnVuiValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // There is no explicit attachment check: when nothing is attached, or the element is
            // not a Button, the as-cast yields null and the change is ignored.
            XboxBehavior behavior = sender as XboxBehavior;
            if (behavior != null)
            {
                Button button = behavior.AssociatedObject as Button;

                if (button != null)
                {
                    string msg = args.NewValue as string;

                    // Enable GamePad Vui disambiguation and set message.
                    VuiManager.SetIsDisambiguationEnabled(button, true);
                    // A literal VuiValue turns disambiguation on, while VuiValueKey turns it off.
                    // Both callbacks set the flag and the value together, so whichever property
                    // changed last decides both the text and the mode.
                    VuiManager.SetVuiValue(button, msg);
                }
            }
        }

        /// <summary>
        /// Gets/sets the VuiBinding property.
        /// </summary>
        [System.ComponentModel.Category("VUI - Voice User Interface")]
        public Binding VuiBinding
        {
            get
            {
                return (Binding)this.GetValue(XboxBehavior.VuiBindingProperty);
            }

            set
            {
                this.SetValue(XboxBehavior.VuiBindingProperty, value);
            }
        }

        /// <summary>
        /// Called when VuiBindingProperty value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnVuiBindingPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Setting a Binding creates the listener once and then hands it the new Binding.
            // Setting null clears the listener's Binding and Element and then drops the reference,
            // so a later Binding starts with a fresh listener.
            XboxBehavior behavior = sender as XboxBehavior;

            if (behavior != null)
            {
                Binding binding = args.NewValue as Binding;

                if (binding != null)
                {
                    if (behavior.listenerVuiBinding == null)
                    {
                        behavior.listenerVuiBinding = new BindingListener(behavior, OnListenerVuiBindingChangedHandler);
                        // Before attachment, AssociatedObject is null here. OnAttached later sets
                        // Element to the real element when VuiBinding is present.
                        behavior.listenerVuiBinding.Element = behavior.AssociatedObject;
                    }

                    // Assigned on every non-null change, so replacing one Binding with another
                    // reuses the same listener.
                    behavior.listenerVuiBinding.Binding = binding;
                }
                else if (behavior.listenerVuiBinding != null)
                {                   
                    behavior.listenerVuiBinding.Binding = null;
                    behavior.listenerVuiBinding.Element = null;
                    behavior.listenerVuiBinding = null;
                }
            }
        }

        /// <summary>
        /// Called when the value of the VUI binding listener changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="BindingChangedEventArgs" /> instance containing the event data.</param>
        private static void OnListenerVuiBindingChangedHandler(object sender, BindingChangedEventArgs args)
        {
            // The handler is static, so it finds its target through the listener that raised the
            // event. Updates do nothing until the listener's Element refers to a Button.
            var listener = sender as BindingListener;
            if (listener != null)
            {
                var button = listener.Element as Button;
                if (button != null)
                {
                    // Enable button GamePad Vui disambiguation and set new value.
                    VuiManager.SetIsDisambiguationEnabled(button, true);
                    // The new value is cast to string, so a bound source has to produce a string
                    // or null. Like a literal VuiValue, a bound value turns disambiguation on.
                    VuiManager.SetVuiValue(button, (string)args.EventArgs.NewValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the VuiValueKey property. This is the localization key of the hint that user can say.
        /// </summary>
        [System.ComponentModel.Category("VUI - Voice User Interface")]
        public string VuiValueKey
        {
            get
            {
                return (string)this.GetValue(XboxBehavior.VuiValueKeyProperty);
            }

            set
            {
                this.SetValue(XboxBehavior.VuiValueKeyProperty, value);
            }
        }

        /// <summary>
        /// Called when VuiValueKeyProperty value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnVuiValueKeyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Like the VuiValue callback, this is ignored when the associated object is missing or
            // is not a Button.
            XboxBehavior behavior = sender as XboxBehavior;
            if (behavior != null)
            {
                Button button = behavior.AssociatedObject as Button;

                if (button != null)
                {
                    string msg = args.NewValue as string;
                    // A non-null key is replaced by its text from
                    // Localization.GetByLocalizationKey before being stored. A null key skips the
                    // lookup, and null is passed on, clearing the VUI value.
                    msg = msg != null ? Localization.GetByLocalizationKey(msg) : null;

                    // Disable GamePad Vui disambiguation and set message.
                    VuiManager.SetIsDisambiguationEnabled(button, false);
                    // Disambiguation is turned off for localized keys, the reverse of the VuiValue
                    // and VuiBinding paths.
                    VuiManager.SetVuiValue(button, msg);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Legend A button closed hand text localization key.
        /// </summary>
        [System.ComponentModel.Category("Legend")]
        public string LegendAButtonTextLocalizationKey
        {
            get
            {
                return (string)this.GetValue(XboxBehavior.LegendAButtonTextLocalizationKeyProperty);
            }

            set
            {
                this.SetValue(XboxBehavior.LegendAButtonTextLocalizationKeyProperty, value);
            }
        }

        /// <summary>
        /// Called when LegendAButtonTextLocalizationKeyProperty value changed.
        /// </summary>
        /// <param name="d">The sender.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnLegendAButtonTextLocalizationKeyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Unlike the VUI callbacks, this dereferences the cast result directly rather than
            // checking it for null first.
            XboxBehavior behavior = d as XboxBehavior;

            if (behavior.AssociatedObject == null)
            {
                return;
            }

            string newValue = (string)e.NewValue;
            // The legend service is resolved from the IoC container on each change rather than
            // held in a field. The key, which may be null, is stored against the associated
            // element.
            ILegendService legendService = IoC.Get<ILegendService>();
            legendService.SetAButtonTextLocalizationKey(behavior.AssociatedObject, newValue);
        }

        /// <summary>
        /// Gets or sets the value for HasFocusRetention.
        /// </summary>
        [System.ComponentModel.Category("Focus Management")]
        public bool HasFocusRetention
        {
            get
            {
                return (bool)this.GetValue(XboxBehavior.HasFocusRetentionProperty);
            }

            set
            {
                this.SetValue(XboxBehavior.HasFocusRetentionProperty, value);
            }
        }

        /// <summary>
        /// Called when HasFocusRetention value changed.
        /// </summary>
        /// <param name="d">The sender.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnHasFocusRetentionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Forwarded to GamePadFocusManager.SetHasFocusRetention. OnAttached applies it only
            // when it is true and the element is non-null; the callback forwards both values.
            XboxBehavior behavior = d as XboxBehavior;

            if (behavior.AssociatedObject == null)
            {
                return;
            }

            FrameworkElement element = behavior.AssociatedObject;
            bool newValue = (bool)e.NewValue;
            GamePadFocusManager.SetHasFocusRetention(element, newValue);
        }

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.  
        /// </remarks>
        protected override void OnAttached()
        {
            base.OnAttached();

            // Every step runs inside one try block. The first exception is logged and all later
            // steps are skipped, so the order below decides which settings still apply when one
            // step fails.
            try
            {
                // The same object is viewed through several casts, and each is null unless the
                // element is of that type. The null checks below select which settings apply, so a
                // setting meant for another element type is ignored without error; the grid flag
                // is the exception and throws.
                FrameworkElement child = this.AssociatedObject;
                Pivot pivot = this.AssociatedObject as Pivot;
                UIElement element = this.AssociatedObject;
                Button button = AssociatedObject as Button;
                ContinuousList myContinuousList = AssociatedObject as ContinuousList;
                Grid myGrid = AssociatedObject as Grid;

                if (button != null)
                {
                    // Only one VUI source is applied, in priority order: binding, then
                    // VuiValueKey, then VuiValue. For example, with both VuiValueKey and VuiValue
                    // set, only the localized key is used and disambiguation ends up off.
                    Binding bindingVui = this.VuiBinding;
                    string key = this.VuiValueKey;
                    string msg = this.VuiValue;
                    if (bindingVui != null)
                    {
                        // Vui Binding - All messages are localize - We have to wait till Text is set.
                        listenerVuiBinding.Element = AssociatedObject;
                    }
                    else if (!string.IsNullOrEmpty(key))
                    {
                        // Get localized string - and disable voice disambiguation.
                        string capture = Localization.GetByLocalizationKey(key);

                        // Disable GamePad Vui disambiguation and set message.
                        VuiManager.SetIsDisambiguationEnabled(button, false);
                        VuiManager.SetVuiValue(button, capture);
                    }
                    else if (!string.IsNullOrEmpty(msg))
                    {
                        // Enable GamePad Vui disambiguation and set message.
                        VuiManager.SetIsDisambiguationEnabled(button, true);
                        VuiManager.SetVuiValue(button, msg);
                    }
                }

                // Null skips the legend call, but an empty key is still forwarded. The name checks
                // below use IsNullOrEmpty instead.
                if (LegendAButtonTextLocalizationKey != null)
                {
                    ILegendService legendService = IoC.Get<ILegendService>();
                    legendService.SetAButtonTextLocalizationKey(AssociatedObject, LegendAButtonTextLocalizationKey);
                }

                // From here on, boolean settings are applied only when true and string names only
                // when non-empty, so default values are never pushed to the managers by
                // OnAttached.
                if (!string.IsNullOrEmpty(this.StartFocusControlName) && element != null)
                {
                    Microsoft.Xbox.Samples.Video.Controls.GamePad.GamePadFocusManager.SetStartFocusControlName(element, this.StartFocusControlName);
                }

                if (this.IsTopLevelViewForFocus && child != null)
                {
                    Microsoft.Xbox.Samples.Video.Controls.GamePad.GamePadFocusManager.SetIsTopLevelViewForFocus(child, this.IsTopLevelViewForFocus);
                }

                // The pivot flag and pivot VUI flag are independent. Either can be applied alone,
                // but only when the associated object is a Pivot.
                if (this.IsPivotControl && pivot != null)
                {
                    PivotManager.SetIsPivotControl(pivot, this.IsPivotControl);
                }

                if (this.IsPivotVuiEnabled && pivot != null)
                {
                    VuiManager.SetIsPivotVuiEnabled(pivot, this.IsPivotVuiEnabled);
                }

                // Applied only when the element is a ContinuousList; on any other element the flag
                // is ignored here.
                if (this.IsContinuousListVuiEnabled && myContinuousList != null)
                {
                    VuiManager.SetIsContinuousListVuiEnabled(myContinuousList, this.IsContinuousListVuiEnabled);
                }

                if (this.HasFocusRetention && child != null)
                {
                    Microsoft.Xbox.Samples.Video.Controls.GamePad.GamePadFocusManager.SetHasFocusRetention(child, this.HasFocusRetention);
                }

                // IsSmallButton, IsBackButton and IsExitButton act only on a Button. On other
                // element types they are ignored without error.
                if (this.IsSmallButton && button != null)
                {
                    KinectButtonHelper.SetIsSmallButton(button, this.IsSmallButton);
                }

                // The four direction names are applied in the order down, left, right, up. Each
                // one is applied independently, so any subset may be set.
                if (!string.IsNullOrEmpty(this.GamePadDownControlName) && element != null)
                {
                    GamePadFocusManager.SetGamePadDownControlName(element, this.GamePadDownControlName);
                }

                if (!string.IsNullOrEmpty(this.GamePadLeftControlName) && element != null)
                {
                    GamePadFocusManager.SetGamePadLeftControlName(element, this.GamePadLeftControlName);
                }

                if (!string.IsNullOrEmpty(this.GamePadRightControlName) && element != null)
                {
                    GamePadFocusManager.SetGamePadRightControlName(element, this.GamePadRightControlName);
                }

                if (!string.IsNullOrEmpty(this.GamePadUpControlName) && element != null)
                {
                    GamePadFocusManager.SetGamePadUpControlName(element, this.GamePadUpControlName);
                }

                // This step comes after the focus, pivot, VUI and small-button settings, so those
                // are already applied when it throws for a non-Grid. The back and exit sounds that
                // follow are skipped, and the exception is caught and logged below rather than
                // reaching the caller.
                if (this.IsGridFocusHelperEnabled)
                {
                    if (myGrid != null)
                    {
                        GridFocusHelper.SetIsFocusTarget(myGrid, true);
                    }
                    else
                    {
                        throw new InvalidOperationException("IsGridFocusHelperEnabled property is only used for Grid.");
                    }
                }

                if (this.IsBackButton && button != null)
                {
                    // The sound service is null-checked here, unlike the legend service above. A
                    // null result just leaves the button without a back sound.
                    var soundService = IoC.Get<ISoundService>();
                    if (soundService != null)
                    {
                        soundService.SetBackSound(button);
                    }
                }

                // Both flags may be set together; in that case both sound setters run on the same
                // button, back first.
                if (this.IsExitButton && button != null)
                {
                    var soundService = IoC.Get<ISoundService>();
                    if (soundService != null)
                    {
                        soundService.SetExitButtonSound(button);
                    }
                }
            }
            catch (Exception exc)
            {
                // Logged with no extra message and swallowed, so attachment completes with
                // whatever settings were applied before the failure.
                Logger.Log(exc, null);
            }
        }

        /// <summary>
        /// Forwarded to KinectButtonHelper.SetIsSmallButton when the associated object is a Button.
        /// </summary>
        [System.ComponentModel.Category("NUI Magnetism")]
        public bool IsSmallButton
        {
            get
            {
                return (bool)this.GetValue(XboxBehavior.IsSmallButtonProperty);
            }

            set
            {
                this.SetValue(XboxBehavior.IsSmallButtonProperty, value);
            }
        }

        /// <summary>
        /// Called when IsSmallButtonProperty value changed.
        /// </summary>
        /// <param name="d">The sender.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnIsSmallButtonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XboxBehavior behavior = d as XboxBehavior;

            if (behavior.AssociatedObject == null)
            {
                return;
            }

            Button button = behavior.AssociatedObject as Button;
            bool newValue = (bool)e.NewValue;

            // Only turning the flag on is forwarded. Setting it back to false after attachment
            // makes no call to KinectButtonHelper.
            if (newValue && button != null)
            {
                KinectButtonHelper.SetIsSmallButton(button, newValue);
            }
        }

        /// <summary>
        /// Registered without a change callback, so this class reads it only in OnAttached.
        /// Changing it after attachment does nothing here, and it applies only to a Button whose
        /// sound service resolves.
        /// </summary>
        [System.ComponentModel.Category("Sounds")]
        public bool IsBackButton
        {
            get
            {
                return (bool)this.GetValue(XboxBehavior.IsBackButtonProperty);
            }

            set
            {
                this.SetValue(XboxBehavior.IsBackButtonProperty, value);
            }
        }

        /// <summary>
        /// Like IsBackButton, it has no change callback and is read only in OnAttached, where it
        /// makes the sound service set the exit sound on a Button.
        /// </summary>
        [System.ComponentModel.Category("Sounds")]
        public bool IsExitButton
        {
            get
            {
                return (bool)this.GetValue(XboxBehavior.IsExitButtonProperty);
            }

            set
            {
                this.SetValue(XboxBehavior.IsExitButtonProperty, value);
            }
        }
    }
}
