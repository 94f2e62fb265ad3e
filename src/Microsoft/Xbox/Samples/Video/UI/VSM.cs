using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Xbox.Samples.Video.UI
{
    /// <summary>
    /// Contains VSM helpers.
    /// </summary>
    public static class VSM
    {
        /// <summary>
        /// Identifies the StateName dependency property.
        /// </summary>
        public static readonly DependencyProperty StateNameProperty =
            DependencyProperty.RegisterAttached("StateName", typeof(string), typeof(VSM), new PropertyMetadata(OnStateNameChanged));

        /// <summary>
        /// Sets the StateName dependency property for the specified control.
        /// </summary>
        /// <param name="o">Control.</param>
        /// <param name="value">Value.</param>
        public static void SetStateName(Control o, string value)
        {
            if (o == null) { throw new ArgumentNullException("o"); }
            o.SetValue(StateNameProperty, value);
        }

        /// <summary>
        /// Gets the StateName dependency property for the specifed control.
        /// </summary>
        /// <param name="o">Control.</param>
        public static string GetStateName(Control o)
        {
            if (o == null) { throw new ArgumentNullException("o"); }
            return (string)o.GetValue(StateNameProperty);
        }

        static void OnStateNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as Control;
            var value = (string)e.NewValue;
            // Null or empty names are ignored, so clearing the property leaves the control in its
            // current state. The designer is skipped so design view keeps its default state.
            if (control != null && !String.IsNullOrEmpty(value) && !DesignerProperties.IsInDesignTool)
            {
                // Runs only when the value changes; setting the same name again does not replay
                // the transition.
                VisualStateManager.GoToState(control, value, true);
            }
        }
    }
}
