namespace Microsoft.Xbox.Samples.Video.Controls.ParentalRating
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using Microsoft.Xbox.Samples.Video.Common.Helpers;

    public class ParentalControlledImage : Control
    {
        /// <summary>
        /// These names must match visual state names in the control template, since GoToState looks
        /// them up by string.
        /// </summary>
        private const string ObfuscateState = "ObfuscateState";
        private const string VisibleState = "VisibleState";

        /// <summary>
        /// Null by default, so no state is chosen until true or false is assigned.
        /// </summary>
        public static readonly DependencyProperty IsBlockedProperty =
            DependencyProperty.Register("IsBlocked", typeof(bool?), typeof(ParentalControlledImage), 
                                        new PropertyMetadata(null, OnIsBlockedPropertyPropertyChanged));

        public static DependencyProperty ThumbnailProperty =
            DependencyProperty.Register("Thumbnail", typeof(Uri), typeof(ParentalControlledImage),
                                        new PropertyMetadata(ThumbnailPropertyChanged));

        public static DependencyProperty ThumbnailSourceProperty =
            DependencyProperty.Register("ThumbnailSource", typeof(System.Windows.Media.ImageSource), typeof(ParentalControlledImage), 
                                        new PropertyMetadata(null));

        public ParentalControlledImage()
        {
            this.DefaultStyleKey = typeof(ParentalControlledImage);
        }

        public override void OnApplyTemplate()
        {
            // Runs on every template application, so a new template picks up the current blocked
            // state.
            this.SetState();
            base.OnApplyTemplate();
        }

        public bool? IsBlocked
        {
            get
            {
                return (bool?)GetValue(IsBlockedProperty);
            }

            set
            {
                SetValue(IsBlockedProperty, value);
            }
        }

        public static void ThumbnailPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var obj = sender as ParentalControlledImage;
            // Load defined image if there is any
            if (obj != null)
            {
                System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage(obj.Thumbnail);
                // DelayCreation defers creating the image until it is needed, and
                // IgnoreColorProfile skips any embedded color profile.
                image.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreColorProfile | System.Windows.Media.Imaging.BitmapCreateOptions.DelayCreation;

                obj.ThumbnailSource = image;
            }
        }

        public Uri Thumbnail
        {
            get
            {
                return (Uri)this.GetValue(ThumbnailProperty);
            }

            set
            {
                this.SetValue(ThumbnailProperty, value);
            }
        }

        public System.Windows.Media.ImageSource ThumbnailSource
        {
            get
            {
                return (System.Windows.Media.ImageSource)this.GetValue(ThumbnailSourceProperty);
            }

            set
            {
                this.SetValue(ThumbnailSourceProperty, value);
            }
        }

        private static void OnIsBlockedPropertyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A change to null is ignored, which leaves the last applied state in place.
            if (e.NewValue != e.OldValue && e.NewValue != null)
            {
                ((ParentalControlledImage)d).SetState();
            }
        }

        private void SetState()
        {
            if (IsBlocked != null)
            {
                // The lambda reads IsBlocked when the delegate runs rather than when it is handed
                // over, so a later value wins. Transitions are off, so the state switches without
                // animation.
                DispatcherHelper.BeginInvoke(() => VisualStateManager.GoToState(
                        this,
                        (this.IsBlocked.HasValue && this.IsBlocked.Value) ? ObfuscateState : VisibleState, 
                        false));
            }
       }
    }
}
