/*
 * Shows a high- or standard-definition icon by moving the control into the HighDef or StandardDef
 * visual state. Changes to IsHighDef and applying the template both lead to Bind.
 */
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Xbox.Samples.Video.Controls.VideoQuality
{
    public class VideoQualityIcon : Control
    {
        private const string HighDefStateName = "HighDef";
        private const string StandardDefStateName = "StandardDef";
                
        /// <summary>
        /// The metadata gives no default value, so IsHighDef starts false, which selects the
        /// StandardDef state.
        /// </summary>
        public static readonly DependencyProperty IsHighDefProperty =
            DependencyProperty.Register("IsHighDef", typeof(bool), typeof(VideoQualityIcon), new PropertyMetadata(new PropertyChangedCallback(IsHighDefChanged)));

        public VideoQualityIcon()
        {   
            this.DefaultStyleKey = typeof(VideoQualityIcon);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A value set before the template exists is reapplied here, once the template's visual
            // states are available.
            this.Bind();
        }

        public bool IsHighDef
        {
            get { return (bool)this.GetValue(IsHighDefProperty); }
            set { this.SetValue(IsHighDefProperty, value); }
        }

        private static void IsHighDefChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var icon = d as VideoQualityIcon;
            if (icon != null)
            {
                icon.Bind();
            }
        }

        public void Bind()
        {
            // Passing false makes the state switch immediately, with no transition animations.
            VisualStateManager.GoToState(this, 
                this.IsHighDef ? HighDefStateName : StandardDefStateName, 
                false);
        }
    }
}
