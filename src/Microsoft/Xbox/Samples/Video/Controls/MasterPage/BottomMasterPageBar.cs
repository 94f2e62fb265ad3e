/*
 * Bottom bar control that holds a caption and a visibility for each of the A, B, X and Y buttons.
 * Each visibility starts Collapsed and has a private setter; the matching text property's change
 * callback turns it Visible as soon as a non-empty caption is set. Nothing ever sets a visibility
 * back to Collapsed, so a button shown once stays shown for the life of the control. The four
 * pairs are independent of each other and follow the same rule.
 */
namespace Microsoft.Xbox.Samples.Video.Controls.MasterPage
{
    using System.Windows;
    using System.Windows.Controls;

    public class BottomMasterPageBar : Control
    {
        /// <summary>
        /// Caption for the A button; the null default keeps the A button collapsed until a
        /// non-empty string is assigned.
        /// </summary>
        public static readonly DependencyProperty AButtonTextProperty =
            DependencyProperty.Register("AButtonText", typeof(string), typeof(BottomMasterPageBar), 
                                        new PropertyMetadata(null, OnAButtonTextPropertyChanged));

        /// <summary>
        /// Registered as "AButtonVisiblity" with that spelling, so bindings and template references
        /// must use the same name; the other three visibilities are spelled the same way.
        /// </summary>
        public static readonly DependencyProperty AButtonVisiblityProperty = 
            DependencyProperty.Register("AButtonVisiblity", typeof(Visibility), typeof(BottomMasterPageBar), 
                                        new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty BButtonTextProperty =
            DependencyProperty.Register("BButtonText", typeof(string), typeof(BottomMasterPageBar), 
                                        new PropertyMetadata(null, OnBButtonTextPropertyChanged));

        public static readonly DependencyProperty BButtonVisiblityProperty = 
            DependencyProperty.Register("BButtonVisiblity", typeof(Visibility), typeof(BottomMasterPageBar),
                                        new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty XButtonTextProperty =
            DependencyProperty.Register("XButtonText", typeof(string), typeof(BottomMasterPageBar), 
                                        new PropertyMetadata(null, OnXButtonTextPropertyChanged));

        public static readonly DependencyProperty XButtonVisiblityProperty =
            DependencyProperty.Register("XButtonVisiblity", typeof(Visibility), typeof(BottomMasterPageBar), 
                                        new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty YButtonTextProperty =
            DependencyProperty.Register("YButtonText", typeof(string), typeof(BottomMasterPageBar), 
                                        new PropertyMetadata(null, OnYButtonTextPropertyChanged));

        public static readonly DependencyProperty YButtonVisiblityProperty = 
            DependencyProperty.Register("YButtonVisiblity", typeof(Visibility), typeof(BottomMasterPageBar),
                                        new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Points the default style lookup at this type, so the themed template for
        /// BottomMasterPageBar is applied.
        /// </summary>
        public BottomMasterPageBar()
        {
            this.DefaultStyleKey = typeof(BottomMasterPageBar);
        }

        public string AButtonText
        {
            get
            {
                return this.GetValue(AButtonTextProperty) as string;
            }

            set
            {
                this.SetValue(AButtonTextProperty, value);
            }
        }

        /// <summary>
        /// The private setter stops callers from setting visibility through the property, so inside
        /// the class only the A text callback changes it; SetValue on the public field still works
        /// from outside.
        /// </summary>
        public Visibility AButtonVisiblity
        {
            get
            {
                return (Visibility)this.GetValue(AButtonVisiblityProperty);
            }

            private set
            {
                this.SetValue(AButtonVisiblityProperty, value);
            }
        }

        public string BButtonText
        {
            get
            {
                return this.GetValue(BButtonTextProperty) as string;
            }

            set
            {
                this.SetValue(BButtonTextProperty, value);
            }
        }

        /// <summary>
        /// Same rule as AButtonVisiblity: inside the class, only the B text callback sets it.
        /// </summary>
        public Visibility BButtonVisiblity
        {
            get
            {
                return (Visibility)this.GetValue(BButtonVisiblityProperty);
            }

            private set
            {
                this.SetValue(BButtonVisiblityProperty, value);
            }
        }

        public string XButtonText
        {
            get
            {
                return this.GetValue(XButtonTextProperty) as string;
            }

            set
            {
                this.SetValue(XButtonTextProperty, value);
            }
        }

        /// <summary>
        /// Same rule as AButtonVisiblity, driven by the X text callback.
        /// </summary>
        public Visibility XButtonVisiblity
        {
            get
            {
                return (Visibility)this.GetValue(XButtonVisiblityProperty);
            }

            private set
            {
                this.SetValue(XButtonVisiblityProperty, value);
            }
        }

        public string YButtonText
        {
            get
            {
                return this.GetValue(YButtonTextProperty) as string;
            }

            set
            {
                this.SetValue(YButtonTextProperty, value);
            }
        }

        /// <summary>
        /// Same rule as AButtonVisiblity, driven by the Y text callback.
        /// </summary>
        public Visibility YButtonVisiblity
        {
            get
            {
                return (Visibility)this.GetValue(YButtonVisiblityProperty);
            }

            private set
            {
                this.SetValue(YButtonVisiblityProperty, value);
            }
        }

        /// <summary>
        /// Setting AButtonText to "Play" makes AButtonVisiblity Visible. Setting it later to null
        /// or "" fails the check and leaves it Visible. A d that is not a BottomMasterPageBar is
        /// ignored as well.
        /// </summary>
        private static void OnAButtonTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BottomMasterPageBar masterBar = d as BottomMasterPageBar;
            string textValue = e.NewValue as string;
            if (masterBar != null && !string.IsNullOrEmpty(textValue))
            {
                masterBar.AButtonVisiblity = Visibility.Visible;
            }
        }

        /// <summary>
        /// Mirrors the A callback for the B button: a non-empty caption shows it, and an empty one
        /// changes nothing.
        /// </summary>
        private static void OnBButtonTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BottomMasterPageBar masterBar = d as BottomMasterPageBar;
            string textValue = e.NewValue as string;
            if (masterBar != null && !string.IsNullOrEmpty(textValue))
            {
                masterBar.BButtonVisiblity = Visibility.Visible;
            }
        }

        /// <summary>
        /// Mirrors the A callback for the X button: a non-empty caption shows it, and an empty one
        /// changes nothing.
        /// </summary>
        private static void OnXButtonTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BottomMasterPageBar masterBar = d as BottomMasterPageBar;
            string textValue = e.NewValue as string;
            if (masterBar != null && !string.IsNullOrEmpty(textValue))
            {
                masterBar.XButtonVisiblity = Visibility.Visible;
            }
        }

        /// <summary>
        /// Mirrors the A callback for the Y button: a non-empty caption shows it, and an empty one
        /// changes nothing.
        /// </summary>
        private static void OnYButtonTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BottomMasterPageBar masterBar = d as BottomMasterPageBar;
            string textValue = e.NewValue as string;
            if (masterBar != null && !string.IsNullOrEmpty(textValue))
            {
                masterBar.YButtonVisiblity = Visibility.Visible;
            }
        }
    }
}
