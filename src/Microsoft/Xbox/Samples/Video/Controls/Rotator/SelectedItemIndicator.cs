using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Xbox.Samples.Video.Controls.Rotator
{
    /// <summary>
    /// A simple lit/unlit indicator for use with databound lists where we want a one of n selected style indicator.
    /// </summary>
    public class SelectedItemIndicator : Control
    {
        /// <summary>
        /// ItemsSource Dependency Property 
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IList), typeof(SelectedItemIndicator), new PropertyMetadata(null, OnItemsSourcePropertyChanged));

        /// <summary>
        /// ItemTemplate Dependency Property 
        /// </summary>
        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(SelectedItemIndicator), new PropertyMetadata(null, OnItemTemplatePropertyChanged));

        /// <summary>
        /// IsSelected Dependency Property.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(SelectedItemIndicator), new PropertyMetadata(false, OnIsSelectedPropertyChanged));

        /// <summary>
        /// These state names must match the visual states in the control template.
        /// </summary>
        private const string IsOnState = "IndicatorOn";
        private const string IsOffState = "IndicatorOff";

        /// <summary>
        /// Initializes a new instance of the SelectedItemIndicator class.
        /// </summary>
        public SelectedItemIndicator()
        {
            this.DefaultStyleKey = typeof(SelectedItemIndicator);
        }

        /// <summary>
        /// Gets or sets the items source
        /// </summary>
        public IList ItemsSource
        {
            get { return GetValue(ItemsSourceProperty) as IList; }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        /// <summary>
        /// Both the list and the template are stored without effect on the visuals; only IsSelected
        /// changes the state.
        /// </summary>
        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets the item template
        /// </summary>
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
        }

        /// <summary>
        /// Build the control's UI
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A state change made before the template existed was not applied, so the current
            // value is shown here.
            GoToState(this, IsSelected);
        }

        /// <summary>
        /// Transitions are always instant, with no animation between on and off.
        /// </summary>
        private static void GoToState(SelectedItemIndicator indicator, bool isOn)
        {
            var state = string.Empty;
            if (isOn)
            {
                state = IsOnState;
            }
            else
            {
                state = IsOffState;
            }

            VisualStateManager.GoToState(indicator, state, false);
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        private static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as SelectedItemIndicator;
            var newValue = (bool)e.NewValue;

            if (control == null)
            {
                return;
            }

            GoToState(control, newValue);
        }
    }
}
