// Stands in for the console's XAML runtime: text, buttons, images, range controls, lists and
// shapes. Nothing is drawn; a text block measures its text plainly.
using System.Linq;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    [ContentProperty("Inlines")]
    public sealed class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty FontSizeProperty =
            DependencyProperty.Register("FontSize", typeof(double), typeof(TextBlock), new PropertyMetadata(11.0));

        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(TextBlock), new PropertyMetadata(TextWrapping.NoWrap));

        public TextBlock()
        {
            this.Inlines = new InlineCollection(this);
        }

        /// <summary>
        /// Never null: a null set or bound reads as empty.
        /// </summary>
        public string Text
        {
            get { return (string)this.GetValue(TextProperty) ?? string.Empty; }
            set { this.SetValue(TextProperty, value ?? string.Empty); }
        }

        public double FontSize
        {
            get { return (double)this.GetValue(FontSizeProperty); }
            set { this.SetValue(FontSizeProperty, value); }
        }

        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)this.GetValue(TextWrappingProperty); }
            set { this.SetValue(TextWrappingProperty, value); }
        }

        public InlineCollection Inlines { get; private set; }

        internal void OnInlinesChanged()
        {
            this.Text = string.Concat(this.Inlines.Select(i => i is Run ? ((Run)i).Text : "\n"));
        }

        /// <summary>
        /// Characters times half the font size wide, lines times the font size high.
        /// </summary>
        internal override Size MeasureText()
        {
            var text = this.Text ?? string.Empty;
            var lines = text.Split('\n');
            var longest = lines.Max(l => l.Length);
            return new Size(longest * this.FontSize / 2, text.Length == 0 ? 0 : lines.Length * this.FontSize);
        }

        /// <summary>
        /// availableSize and TextWrapping are both ignored, so the text is never wrapped to the
        /// width offered. In Silverlight, a TextBlock with TextWrapping.Wrap breaks its lines to
        /// fit that width.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            return this.MeasureText();
        }
    }

    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata(string.Empty, OnTextChanged));

        /// <summary>
        /// Never null: a null set or bound reads as empty.
        /// </summary>
        public string Text
        {
            get { return (string)this.GetValue(TextProperty) ?? string.Empty; }
            set { this.SetValue(TextProperty, value ?? string.Empty); }
        }

        public event TextChangedEventHandler TextChanged;

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = (TextBox)d;
            if (textBox.TextChanged != null)
            {
                textBox.TextChanged(textBox, new TextChangedEventArgs { OriginalSource = textBox });
            }
        }
    }

    public sealed class PasswordBox : Control
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register("Password", typeof(string), typeof(PasswordBox), new PropertyMetadata(string.Empty));

        public string Password
        {
            get { return (string)this.GetValue(PasswordProperty); }
            set { this.SetValue(PasswordProperty, value); }
        }
    }

    public sealed class Image : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(ImageSource), typeof(Image), new PropertyMetadata(null));

        public static readonly DependencyProperty StretchProperty =
            DependencyProperty.Register("Stretch", typeof(Stretch), typeof(Image), new PropertyMetadata(Stretch.Uniform));

        public ImageSource Source
        {
            get { return (ImageSource)this.GetValue(SourceProperty); }
            set { this.SetValue(SourceProperty, value); }
        }

        public Stretch Stretch
        {
            get { return (Stretch)this.GetValue(StretchProperty); }
            set { this.SetValue(StretchProperty, value); }
        }

        /// <summary>
        /// Neither event is raised in this stub, since no source is ever loaded. Silverlight raises
        /// ImageOpened or ImageFailed once the source loads or fails.
        /// </summary>
        public event EventHandler<RoutedEventArgs> ImageOpened;

        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;
    }

    public class MediaElement : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(Uri), typeof(MediaElement), new PropertyMetadata(null));

        public Uri Source
        {
            get { return (Uri)this.GetValue(SourceProperty); }
            set { this.SetValue(SourceProperty, value); }
        }

        public Stretch Stretch { get; set; }
    }

    public class ListBox : ItemsControl
    {
        /// <summary>
        /// SelectedItem and SelectedIndex are plain values here that follow neither each other nor
        /// the items, and SelectedIndex starts at 0. In Silverlight, setting one updates the other,
        /// and the index is -1 while nothing is selected.
        /// </summary>
        public object SelectedItem { get; set; }

        public int SelectedIndex { get; set; }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ListBoxItem;
        }
    }

    public class ListBoxItem : ContentControl
    {
        public bool IsSelected { get; set; }
    }

    public class ProgressBar : Control
    {
    }

    public class Button : Primitives.ButtonBase
    {
        public static readonly DependencyProperty IsMagneticProperty =
            DependencyProperty.Register("IsMagnetic", typeof(bool), typeof(Button), new PropertyMetadata(false));

        /// <summary>
        /// Whether the Kinect cursor snaps to this button.
        /// </summary>
        public bool IsMagnetic
        {
            get { return (bool)this.GetValue(IsMagneticProperty); }
            set { this.SetValue(IsMagneticProperty, value); }
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ButtonBase), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(ButtonBase), new PropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)this.GetValue(CommandProperty); }
            set { this.SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return this.GetValue(CommandParameterProperty); }
            set { this.SetValue(CommandParameterProperty, value); }
        }

        public event RoutedEventHandler Click;

        /// <summary>
        /// Clicks the button as a voice command does.
        /// </summary>
        internal void RaiseClick()
        {
            this.OnClick();
        }

        /// <summary>
        /// Raises Click, then runs the command when it can execute.
        /// </summary>
        protected virtual void OnClick()
        {
            if (this.Click != null)
            {
                this.Click(this, new RoutedEventArgs { OriginalSource = this });
            }

            var command = this.Command;
            if (command != null && command.CanExecute(this.CommandParameter))
            {
                command.Execute(this.CommandParameter);
            }
        }

        /// <summary>
        /// The A button clicks a focused, enabled button.
        /// </summary>
        protected override void OnGamePadButtonDown(GamePadButtonEventArgs e)
        {
            base.OnGamePadButtonDown(e);
            if (e.Button == GamePadButton.A && this.IsEnabled && !e.Handled)
            {
                e.Handled = true;
                this.OnClick();
            }
        }
    }
}

namespace System.Windows.Documents
{
    public abstract class Inline : DependencyObject
    {
    }

    [ContentProperty("Text")]
    public sealed class Run : Inline
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(Run), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Changing Text on a Run that is already in a TextBlock leaves that block's Text
        /// unchanged, because only inserts and removals tell the owner. In Silverlight, the block
        /// shows the new run text.
        /// </summary>
        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }
    }

    public sealed class InlineCollection : System.Collections.ObjectModel.Collection<Inline>
    {
        private readonly Controls.TextBlock owner;

        internal InlineCollection(Controls.TextBlock owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Inline item)
        {
            base.InsertItem(index, item);
            this.owner.OnInlinesChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            this.owner.OnInlinesChanged();
        }

        protected override void ClearItems()
        {
            // Clearing does not call OnInlinesChanged, so the block's Text keeps the old runs'
            // text. In Silverlight, emptying Inlines empties the text.
            base.ClearItems();
        }
    }
}

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Media.Brush), typeof(Shape), new PropertyMetadata(null));

        public Media.Brush Fill
        {
            get { return (Media.Brush)this.GetValue(FillProperty); }
            set { this.SetValue(FillProperty, value); }
        }
    }

    public sealed class Path : Shape
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(Media.Geometry), typeof(Path), new PropertyMetadata(null));

        public Media.Geometry Data
        {
            get { return (Media.Geometry)this.GetValue(DataProperty); }
            set { this.SetValue(DataProperty, value); }
        }
    }

    public sealed class Ellipse : Shape
    {
    }
}

namespace System.Windows.Controls
{
    /// <summary>
    /// A content control that would animate from the old content to the new; here the new content
    /// is shown at once.
    /// </summary>
    public class TransitioningContentControl : ContentControl
    {
    }
}
