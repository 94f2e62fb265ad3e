/*
 * Shows a content rating icon by moving the control into a template visual state whose name is
 * built from ContentRatingType and Rating. A change to either dependency property rebuilds that
 * name through UpdateVisualIconState, and so does each template application. Values set before the
 * template exists therefore take effect once OnApplyTemplate runs. In a design tool the
 * constructor jumps straight to a fixed sample state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xbox.Samples.Video.Models;
using System.ComponentModel;

namespace Microsoft.Xbox.Samples.Video.Controls.ParentalRating
{
    public class ParentalRatingIcon : Control
    {
        public static readonly DependencyProperty RatingProperty =
            DependencyProperty.Register("Rating", typeof(string), typeof(ParentalRatingIcon), new PropertyMetadata(RatingChanged));

        public ParentalRatingIcon()
        {
            DefaultStyleKey = typeof(ParentalRatingIcon);

            if (DesignerProperties.IsInDesignTool)
                VisualStateManager.GoToState(this, "RatingMovie3", false);
        }

        public string Rating
        {
            get
            {
                return (string)GetValue(RatingProperty);
            }
            set
            {
                SetValue(RatingProperty, value);
            }
        }

        private static void RatingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ParentalRatingIcon ratingIcon = d as ParentalRatingIcon;
            if (ratingIcon != null)
            {
                ratingIcon.UpdateVisualIconState();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.UpdateVisualIconState();
        }

        /// <summary>
        /// Update visual icon state to show correct rating icon
        /// </summary>
        private void UpdateVisualIconState()
        {
            string rating = this.Rating;
            ContentRatingType contentRatingType = this.ContentRatingType;
            // A null or empty rating leaves the control in whatever state it already shows.
            if (string.IsNullOrEmpty(rating))
            {
                return;
            }

            // Example: ContentRatingType Movie with Rating "pg13" gives "RatingMoviePG13".
            // Upper-casing with the invariant culture keeps the name the same under any UI
            // culture. If the template has no state of that name, GoToState changes nothing.
            string visualState = "Rating" + Enum.GetName(typeof(ContentRatingType), contentRatingType) + rating.ToUpper(System.Globalization.CultureInfo.InvariantCulture);

            VisualStateManager.GoToState(this, visualState, false);
        }

        private static void ContentRatingTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ParentalRatingIcon ratingIcon = d as ParentalRatingIcon;
            if (ratingIcon != null)
            {
                ratingIcon.UpdateVisualIconState();
            }
        }

        public ContentRatingType ContentRatingType
        {
            get { return (ContentRatingType)GetValue(ContentRatingTypeProperty); }
            set { SetValue(ContentRatingTypeProperty, value); }
        }

        /// <summary>
        /// Defaults to Movie, so setting only a rating already produces a Movie state name.
        /// </summary>
        public static DependencyProperty ContentRatingTypeProperty = DependencyProperty.Register("ContentRatingType", typeof(ContentRatingType), typeof(ParentalRatingIcon),
            new PropertyMetadata(ContentRatingType.Movie, ContentRatingTypePropertyChanged));
    }
}
