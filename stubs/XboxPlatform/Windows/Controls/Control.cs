// Stands in for the console's XAML runtime: controls with templates, default styles from a
// library's Themes/Generic.xaml, focus and the content controls.
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum Orientation
    {
        Vertical,
        Horizontal
    }

    public class ControlTemplate : FrameworkTemplate
    {
        public Type TargetType { get; set; }
    }

    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty TemplateProperty =
            DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control), new PropertyMetadata(null, OnTemplateChanged));

        /// <summary>
        /// IsEnabled is a plain value here, and a disabled parent does not turn it off. In
        /// Silverlight, a control inside a disabled control reads as disabled.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true));

        public static readonly DependencyProperty IsTabStopProperty =
            DependencyProperty.Register("IsTabStop", typeof(bool), typeof(Control), new PropertyMetadata(true));

        private bool themeStyleApplied;

        public Control()
        {
        }

        public ControlTemplate Template
        {
            get { return (ControlTemplate)this.GetValue(TemplateProperty); }
            set { this.SetValue(TemplateProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)this.GetValue(IsEnabledProperty); }
            set { this.SetValue(IsEnabledProperty, value); }
        }

        public bool IsTabStop
        {
            get { return (bool)this.GetValue(IsTabStopProperty); }
            set { this.SetValue(IsTabStopProperty, value); }
        }

        protected object DefaultStyleKey { get; set; }

        /// <summary>
        /// The root of the applied template, if any.
        /// </summary>
        internal FrameworkElement TemplateRoot { get; private set; }

        /// <summary>
        /// Applies the default style from Themes/Generic.xaml, then builds the template once.
        /// </summary>
        public bool ApplyTemplate()
        {
            this.ApplyThemeStyle();
            if (this.TemplateRoot != null || this.Template == null)
            {
                return false;
            }

            var root = this.Template.LoadContent(this) as FrameworkElement;
            if (root == null)
            {
                return false;
            }

            this.TemplateRoot = root;
            this.AttachTemplateRoot(root);
            this.OnApplyTemplate();
            return true;
        }

        internal virtual void AttachTemplateRoot(FrameworkElement root)
        {
            this.ClearVisualChildren();
            this.AddVisualChild(root);
        }

        internal virtual void DetachTemplateRoot()
        {
            this.RemoveVisualChild(this.TemplateRoot);
        }

        private void ApplyThemeStyle()
        {
            if (this.themeStyleApplied || this.DefaultStyleKey == null)
            {
                return;
            }

            this.themeStyleApplied = true;
            var style = XamlLoader.FindThemeStyle(this.DefaultStyleKey as Type ?? this.GetType());
            if (style != null)
            {
                style.ApplyTo(this, true);
            }
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            return this.TemplateRoot == null ? null : this.TemplateRoot.LookupOwnName(childName) as DependencyObject;
        }

        internal override void OnGoingLive()
        {
            this.ApplyTemplate();
        }

        /// <summary>
        /// Takes focus when the control is in the live tree, visible, enabled and a tab stop.
        /// </summary>
        public bool Focus()
        {
            if (!this.IsLive || !this.IsEnabled || !this.IsTabStop || !this.IsVisibleInTree)
            {
                return false;
            }

            FocusManager.SetFocus(this);
            return true;
        }

        protected virtual void OnGotFocus(RoutedEventArgs e)
        {
        }

        protected virtual void OnLostFocus(RoutedEventArgs e)
        {
        }

        protected virtual void OnKeyDown(KeyEventArgs e)
        {
        }

        internal override void OnGotFocusInternal(RoutedEventArgs e)
        {
            this.OnGotFocus(e);
        }

        internal override void OnLostFocusInternal(RoutedEventArgs e)
        {
            this.OnLostFocus(e);
        }

        internal override void OnKeyDownInternal(KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        private static void OnTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (Control)d;
            // Only a control that already had a template root rebuilds when the template changes.
            // A template set on a live control that had none is built only by the next
            // ApplyTemplate call or when the control goes live again, while Silverlight applies it
            // in its next layout pass.
            if (control.TemplateRoot != null)
            {
                control.DetachTemplateRoot();
                control.TemplateRoot = null;
                if (control.IsLive)
                {
                    control.ApplyTemplate();
                }
            }
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), new PropertyMetadata(null, OnContentChanged));

        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentControl), new PropertyMetadata(null, OnContentTemplateChanged));

        public ContentControl()
        {
        }

        public object Content
        {
            get { return this.GetValue(ContentProperty); }
            set { this.SetValue(ContentProperty, value); }
        }

        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)this.GetValue(ContentTemplateProperty); }
            set { this.SetValue(ContentTemplateProperty, value); }
        }

        /// <summary>
        /// Without a template the content is shown directly: an element as the child, other
        /// content through its content template.
        /// </summary>
        private ContentPresenter ownPresenter;

        protected virtual void OnContentChanged(object oldContent, object newContent)
        {
        }

        internal override void AttachTemplateRoot(FrameworkElement root)
        {
            this.ownPresenter = null;
            base.AttachTemplateRoot(root);
        }

        internal override void DetachTemplateRoot()
        {
            base.DetachTemplateRoot();
            this.ShowContentDirectly();
        }

        internal void ShowContentDirectly()
        {
            if (this.TemplateRoot != null || this.Template != null)
            {
                return;
            }

            if (this.ownPresenter == null)
            {
                this.ClearVisualChildren();
                this.ownPresenter = new ContentPresenter { TemplatedParent = this };
                this.AddVisualChild(this.ownPresenter);
            }

            this.ownPresenter.ContentTemplate = this.ContentTemplate;
            this.ownPresenter.Content = this.Content;
        }

        internal override void OnGoingLive()
        {
            base.OnGoingLive();
            this.ShowContentDirectly();
        }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ContentControl)d;
            var oldElement = e.OldValue as FrameworkElement;
            if (oldElement != null && oldElement.LogicalParent == control)
            {
                oldElement.LogicalParent = null;
            }

            var newElement = e.NewValue as FrameworkElement;
            if (newElement != null && newElement.VisualParent == null)
            {
                newElement.LogicalParent = control;
            }

            control.ShowContentDirectly();
            control.OnContentChanged(e.OldValue, e.NewValue);
        }

        private static void OnContentTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ContentControl)d).ShowContentDirectly();
        }
    }

    /// <summary>
    /// Shows a content: an element as its child, other data through the content template (with
    /// the data as DataContext). Inside a content control's template it shows that control's
    /// content unless set otherwise.
    /// </summary>
    [ContentProperty("Content")]
    public class ContentPresenter : FrameworkElement
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(ContentPresenter), new PropertyMetadata(null, OnContentChanged));

        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentPresenter), new PropertyMetadata(null, OnContentChanged));

        private object shownContent;
        private DataTemplate shownTemplate;
        private bool showing;

        public object Content
        {
            get { return this.GetValue(ContentProperty); }
            set { this.SetValue(ContentProperty, value); }
        }

        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)this.GetValue(ContentTemplateProperty); }
            set { this.SetValue(ContentTemplateProperty, value); }
        }

        /// <summary>
        /// Inside a content control's template, shows that control's content and template unless
        /// the template sets them.
        /// </summary>
        internal void BindToTemplatedParent()
        {
            if (!(this.TemplatedParent is ContentControl))
            {
                return;
            }

            if (this.ReadLocalValue(ContentProperty) == DependencyProperty.UnsetValue)
            {
                this.SetExpression(ContentProperty, new Data.TemplateBindingExpression(ContentControl.ContentProperty));
            }

            if (this.ReadLocalValue(ContentTemplateProperty) == DependencyProperty.UnsetValue)
            {
                this.SetExpression(ContentTemplateProperty, new Data.TemplateBindingExpression(ContentControl.ContentTemplateProperty));
            }
        }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ContentPresenter)d).Show();
        }

        internal void Show()
        {
            var content = this.Content;
            var template = this.ContentTemplate;
            if (this.showing || (Equals(content, this.shownContent) && template == this.shownTemplate && this.VisualChildren.Count > 0))
            {
                return;
            }

            this.showing = true;
            try
            {
                this.shownContent = content;
                this.shownTemplate = template;
                this.ClearVisualChildren();
                var element = content as UIElement;
                if (element != null)
                {
                    var fe = element as FrameworkElement;
                    if (fe != null)
                    {
                        fe.LogicalParent = null;
                    }

                    this.AddVisualChild(element);
                    return;
                }

                // Content that is not an element and has no content template shows nothing here.
                // Silverlight shows such content as text.
                if (template != null)
                {
                    var root = template.LoadContent() as FrameworkElement;
                    if (root != null)
                    {
                        root.DataContext = content;
                        this.AddVisualChild(root);
                    }
                }
            }
            finally
            {
                this.showing = false;
            }
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), new PropertyMetadata(null, OnContentChanged));

        public UserControl()
        {
            this.IsTabStop = false;
        }

        public UIElement Content
        {
            get { return (UIElement)this.GetValue(ContentProperty); }
            set { this.SetValue(ContentProperty, value); }
        }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (UserControl)d;
            control.RemoveVisualChild(e.OldValue as UIElement);
            control.AddVisualChild(e.NewValue as UIElement);
        }
    }
}
