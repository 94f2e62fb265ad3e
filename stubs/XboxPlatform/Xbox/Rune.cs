// Stands in for the console SDK's rune: a text field for short entries with a text shown while
// empty, open while the user enters text (the console's keyboard types into its text box, which
// takes the focus given to the rune); it reports when it closes. Nothing is drawn.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Xbox.Controls
{
    public class Rune : Control
    {
        public static readonly DependencyProperty EmptyTextStringProperty =
            DependencyProperty.Register("EmptyTextString", typeof(string), typeof(Rune), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(Rune), new PropertyMetadata(false, OnIsOpenChanged));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(Rune), new PropertyMetadata(string.Empty, OnTextChanged));

        private readonly TextBox textBox = new TextBox();

        public Rune()
        {
            this.AddVisualChild(this.textBox);
            this.textBox.TextChanged += (s, e) => this.Text = this.textBox.Text;
        }

        public event EventHandler Closed;

        public string EmptyTextString
        {
            get { return (string)this.GetValue(EmptyTextStringProperty); }
            set { this.SetValue(EmptyTextStringProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)this.GetValue(IsOpenProperty); }
            set { this.SetValue(IsOpenProperty, value); }
        }

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Whether the user may close the rune.
        /// </summary>
        public bool IsCloseable { get; set; }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (e.OriginalSource == this)
            {
                this.textBox.Focus();
            }
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rune = (Rune)d;
            if (!(bool)e.NewValue && rune.Closed != null)
            {
                rune.Closed(rune, EventArgs.Empty);
            }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Rune)d).textBox.Text = (string)e.NewValue;
        }
    }
}
