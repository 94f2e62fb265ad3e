/*
 * Fits a TextBlock's text into a given width or height by cutting it down and adding a localized
 * ellipsis, as an attachable behavior. At attach it takes the full text either through a listener
 * on the TextBlock's Text binding or from the Text present then, and keeps it in currentText.
 * Loaded, TextBlock resizes, parent resizes when ConstrainToParentBounds is true, and changes to
 * AvailableWidth, AvailableHeight or EllipsisType all call UpdateText. UpdateText binary-searches
 * a cut length by writing each candidate into the TextBlock and measuring it. A nested class
 * chosen from EllipsisType cuts per character or per word.
 */
namespace Microsoft.Xbox.Samples.Video.Controls.EllipsisTextBlock
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;

    using Microsoft.Xbox.Samples.Video.Common.Resources;

    /// <summary>
    /// Presents an ellipsis behavior for Blend interactivity
    /// </summary>
    [Description("Displays ellipsis in the TextBlock control if necessary.")]
    public class EllipsisTextBlockBehavior : Behavior<TextBlock>
    {
        /// <summary>
        /// Dependency property registration for the width available to the text.
        /// </summary>
        public static readonly DependencyProperty AvailableWidthProperty = DependencyProperty.Register(
            "AvailableWidth",
            typeof(double),
            typeof(EllipsisTextBlockBehavior),
            new PropertyMetadata(0.0, OnAvailableWidthPropertyChanged))
        ;

        /// <summary>
        /// Dependency property registration for the height available to the text.
        /// </summary>
        public static readonly DependencyProperty AvailableHeightProperty = DependencyProperty.Register(
            "AvailableHeight",
            typeof(double),
            typeof(EllipsisTextBlockBehavior),
            new PropertyMetadata(0.0, OnAvailableHeightPropertyChanged))
        ;

        /// <summary>
        /// No metadata is given, so the default is false and there is no change callback; it is
        /// read only when the parent resizes, so changing it re-fits nothing until then.
        /// </summary>
        public static readonly DependencyProperty ConstrainToParentBoundsProperty = DependencyProperty.Register(
            "ConstrainToParentBounds",
            typeof(bool),
            typeof(EllipsisTextBlockBehavior),
            null)
        ;

        /// <summary>
        /// Chooses the cutting unit; the default Char cuts at any character, and a change re-fits
        /// at once.
        /// </summary>
        public static readonly DependencyProperty EllipsisTypeProperty = DependencyProperty.Register(
            "EllipsisType",
            typeof(EllipsisType),
            typeof(EllipsisTextBlockBehavior),
            new PropertyMetadata(EllipsisType.Char, OnEllipsisTypePropertyChanged))
        ;

        /// <summary>
        /// Full, uncut source text; every fit starts again from it, since the TextBlock's own Text
        /// holds the cut result.
        /// </summary>
        private string currentText;

        /// <summary>
        /// Follows the TextBlock's Text binding apart from the TextBlock, whose Text this behavior
        /// keeps overwriting; it only gets a binding when one exists at attach time.
        /// </summary>
        private readonly Expression.Samples.Interactivity.DataHelpers.BindingListener textListener;

        private string initialText;

        /// <summary>
        /// Gets or sets the previously calculated avaialble width for fitting the text.
        /// </summary>
        [Description("Available width for the text.")]
        public double AvailableWidth
        {
            get { return (double)this.GetValue(AvailableWidthProperty); }
            set { this.SetValue(AvailableWidthProperty, value); }
        }


        /// <summary>
        /// Any change to the width limit re-runs the fit at once; the height and EllipsisType
        /// callbacks do the same.
        /// </summary>
        private static void OnAvailableWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = d as EllipsisTextBlockBehavior;

            if (instance != null)
            {
                instance.UpdateText();
            }
        }

        /// <summary>
        /// Gets or sets the previously calculated avaialble height for fitting the text.
        /// </summary>
        [Description("Available height for the text.")]
        public double AvailableHeight
        {
            get { return (double)this.GetValue(AvailableHeightProperty); }
            set { this.SetValue(AvailableHeightProperty, value); }
        }

        private static void OnAvailableHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = d as EllipsisTextBlockBehavior;

            if (instance != null)
            {
                instance.UpdateText();
            }
        }

        /// <summary>
        /// When false, as by default, parent resizes are ignored and only TextBlock resizes and the
        /// limit properties re-fit the text.
        /// </summary>
        public bool ConstrainToParentBounds
        {
            get { return (bool)this.GetValue(ConstrainToParentBoundsProperty); }
            set { this.SetValue(ConstrainToParentBoundsProperty, value); }
        }

        private static void OnEllipsisTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = d as EllipsisTextBlockBehavior;

            if (instance != null)
            {
                instance.UpdateText();
            }
        }

        public EllipsisType EllipsisType
        {
            get { return (EllipsisType)this.GetValue(EllipsisTypeProperty); }
            set { this.SetValue(EllipsisTypeProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EllipsisTextBlockBehavior" /> class.
        /// </summary>
        public EllipsisTextBlockBehavior()
        {
            this.textListener = new Expression.Samples.Interactivity.DataHelpers.BindingListener(this, this.OnTextChanged);
        }

        /// <summary>
        /// Handle initialization of associated object for the EllipsisTextBlock
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.Loaded += this.TextBlock_Loaded;
            this.AssociatedObject.SizeChanged += this.AssociatedObject_SizeChanged;

            // Runs at attach, so only a Text binding already set on the TextBlock by then is
            // followed.
            this.InitializeTextProperties();
        }


        protected override void OnDetaching()
        {
            base.OnDetaching();

            // Removes the handlers added in OnAttached and TextBlock_Loaded; the parent is found
            // again through Parent.
            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.Loaded -= this.TextBlock_Loaded;
                this.AssociatedObject.SizeChanged -= this.AssociatedObject_SizeChanged;

                var containerObject = this.AssociatedObject.Parent as FrameworkElement;

                if (containerObject != null)
                {
                    containerObject.SizeChanged -= this.ContainerObject_SizeChanged;
                }
            }
        }

        private void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateText();
        }

        private void TextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateText();

            if (this.AssociatedObject != null)
            {
                // Parent is read at Loaded rather than at attach. The handler is removed before
                // it is added, so loading again does not add a second subscription.
                var containerObject = this.AssociatedObject.Parent as FrameworkElement;

                if (containerObject != null)
                {
                    containerObject.SizeChanged -= this.ContainerObject_SizeChanged;
                    containerObject.SizeChanged += this.ContainerObject_SizeChanged;
                }
            }
        }

        /// <summary>
        /// The new parent size itself is not used; the fit still measures against AvailableWidth
        /// and AvailableHeight.
        /// </summary>
        private void ContainerObject_SizeChanged(object sender, EventArgs e)
        {
            if (this.ConstrainToParentBounds)
            {
                this.UpdateText();
            }
        }

        private void InitializeTextProperties()
        {
            var textBindingExpression = this.AssociatedObject.GetBindingExpression(TextBlock.TextProperty);

            if (textBindingExpression != null)
            {
                // The listener gets the same binding with the TextBlock as its element, and calls
                // OnTextChanged with each new source value.
                this.textListener.Binding = textBindingExpression.ParentBinding;
                this.textListener.Element = this.AssociatedObject;
            }
            else
            {
                this.initialText = this.AssociatedObject.Text;
                // Without a binding, the Text present at attach time becomes the source for every
                // later fit.
                this.UpdateWords(this.initialText);
            }
        }

        private void OnTextChanged(object sender, Expression.Samples.Interactivity.DataHelpers.BindingChangedEventArgs e)
        {
            var tempListenerObject = sender as Expression.Samples.Interactivity.DataHelpers.BindingListener;

            if (tempListenerObject != null)
            {
                // A new value that is not a string arrives as null and is dropped by UpdateWords,
                // leaving the last text in place.
                this.UpdateWords(e.EventArgs.NewValue as string);
            }
        }

        private void UpdateWords(string text)
        {
            // Null leaves currentText and the display as they were; an empty string is kept and
            // clears the display.
            if (text == null)
            {
                return;
            }

            this.currentText = text;

            this.UpdateText();
        }

        private void UpdateText()
        {
            if (this.AssociatedObject == null)
            {
                return;
            }

            // GetUpdatedText already wrote probe strings into Text while measuring; this sets the
            // chosen result last.
            this.AssociatedObject.Text = this.GetUpdatedText(this.AssociatedObject);
        }

        private string GetUpdatedText(TextBlock textBlockToFit)
        {
            if (string.IsNullOrEmpty(this.currentText))
            {
                return this.currentText ?? string.Empty;
            }

            var delimitedString = DelimitedStringBase.GetString(this.EllipsisType, this.currentText);
            // The search starts at the full length with a step equal to it and no ellipsis, so the
            // first probe is the whole text; if that fits, it is returned unchanged.
            return this.BinaryFitStringInTextblock(textBlockToFit, delimitedString, this.currentText.Length, this.currentText.Length, false);
        }

        /// <summary>
        /// Binary search over the cut index: chop at index, measure, halve mid, then move down by
        /// mid on a miss or up by mid on a fit, with the ellipsis on every later probe. Example, 10
        /// characters fitting only up to 6 plus ellipsis: 10 misses, 5 fits, 7 misses, 6 fits, mid
        /// reaches 0 and the cut at 6 is returned.
        /// </summary>
        private string BinaryFitStringInTextblock(TextBlock textBlockToFit, DelimitedStringBase text, int index, int mid, bool needsEllipsis)
        {
            var currentTextSetting = text.Chop(index, needsEllipsis);
            var textFitsAvailableSpace = this.ValidateTextFits(textBlockToFit, currentTextSetting);

            mid /= 2;

            if (mid == 0)
            {
                // At the last step a miss falls back one unit below index without measuring again.
                return text.Chop(textFitsAvailableSpace ? index : index - 1, needsEllipsis);
            }
            
            if (!textFitsAvailableSpace)
            {
                return this.BinaryFitStringInTextblock(textBlockToFit, text, index - mid, mid, true);
            }

            var newIndex = index + mid;

            // A fit whose next step would pass the full length stops here instead of probing
            // beyond the text.
            if (newIndex < text.Length)
            {
                return this.BinaryFitStringInTextblock(textBlockToFit, text, newIndex, mid, true);
            }
            // The implicit conversion gives CurrValue, the chop made at the top of this call,
            // which fit.
            return text;
        }

        private bool ValidateTextFits(TextBlock textBlockToFit, string text)
        {
            // Measures by writing the candidate into the real TextBlock and forcing a layout pass,
            // so ActualWidth and ActualHeight reflect it.
            textBlockToFit.Text = text;

            textBlockToFit.UpdateLayout();

            // Only TextWrapping.Wrap compares height; every other mode compares width. With a
            // limit left at its default of 0, any text of nonzero size counts as too big.
            if (textBlockToFit.TextWrapping == TextWrapping.Wrap)
            {
                // If wrapping is on check height
                if (textBlockToFit.ActualHeight > this.AvailableHeight)
                {
                    return false;
                }
            }
            else
            {
                // If wrapping is off, check width
                if (textBlockToFit.ActualWidth > this.AvailableWidth)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Splits the source into cuttable units; Chop builds a cut string and stores it in
        /// CurrValue, which the implicit string conversion returns.
        /// </summary>
        private abstract class DelimitedStringBase
        {
            private readonly string originalString;

            protected string CurrValue { get; set; }

            protected DelimitedStringBase(string originalString)
            {
                this.originalString = originalString ?? string.Empty;
            }

            /// <summary>
            /// Character count of the source, used as the search's upper bound in both cutting
            /// modes.
            /// </summary>
            public int Length { get { return this.originalString.Length; } }

            public abstract string Chop(int index, bool needsEllipsis);

            /// <summary>
            /// Returns the last chop, not the whole source; before any Chop call it is null.
            /// </summary>
            public static implicit operator string(DelimitedStringBase value)
            {
                return value.CurrValue;
            }

            public static DelimitedStringBase GetString(EllipsisType type, string text)
            {
                if (type == EllipsisType.Word)
                {
                    return new WordDelimitedString(text);
                }

                return new CharDelimitedString(text);
            }
        }

        private class WordDelimitedString : DelimitedStringBase
        {
            private readonly string[] words;
            public WordDelimitedString(string originalString)
                : base(originalString)
            {
                // Splits on single spaces, so runs of spaces give empty entries, which Join turns
                // back into spaces.
                this.words = (originalString ?? string.Empty).Split(' ');
            }

            public override string Chop(int index, bool needsEllipsis)
            {
                // Keeps the first index minus one words, and every word at the full length, so a
                // one-letter word is kept whole. Example: with index 3, two words are kept.
                var value = string.Join(" ", this.words.Take(index < this.Length ? index - 1 : this.words.Length).ToArray());
                this.CurrValue = needsEllipsis ? Localize.EllipsisFormat.Format(value) : value;

                return this.CurrValue;
            }
        }

        private class CharDelimitedString : DelimitedStringBase
        {
            private readonly string originalString;

            public CharDelimitedString(string originalString)
                : base(originalString)
            {
                this.originalString = originalString;
            }

            public override string Chop(int index, bool needsEllipsis)
            {
                // Keeps the first index characters, so index must lie between 0 and the source
                // length.
                var value = this.originalString.Substring(0, index);
                this.CurrValue = needsEllipsis ? Localize.EllipsisFormat.Format(value) : value;

                return this.CurrValue;
            }
        }
    }
}
