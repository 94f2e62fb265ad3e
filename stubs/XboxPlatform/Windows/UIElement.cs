// Stands in for the console's XAML runtime: elements, the visual tree, Loaded/Unloaded, routed
// input events, name scopes and the plain layout this stand-in keeps (no drawing).
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public T OldValue { get; private set; }

        public T NewValue { get; private set; }
    }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        internal SizeChangedEventArgs(Size previousSize, Size newSize)
        {
            this.PreviousSize = previousSize;
            this.NewSize = newSize;
        }

        public Size PreviousSize { get; private set; }

        public Size NewSize { get; private set; }
    }

    public abstract class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty =
            DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty OpacityProperty =
            DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));

        public static readonly DependencyProperty IsHitTestVisibleProperty =
            DependencyProperty.Register("IsHitTestVisible", typeof(bool), typeof(UIElement), new PropertyMetadata(true));

        private readonly List<UIElement> visualChildren = new List<UIElement>();
        private bool loadedRaised;

        public Visibility Visibility
        {
            get { return (Visibility)this.GetValue(VisibilityProperty); }
            set { this.SetValue(VisibilityProperty, value); }
        }

        public double Opacity
        {
            get { return (double)this.GetValue(OpacityProperty); }
            set { this.SetValue(OpacityProperty, value); }
        }

        public bool IsHitTestVisible
        {
            get { return (bool)this.GetValue(IsHitTestVisibleProperty); }
            set { this.SetValue(IsHitTestVisibleProperty, value); }
        }

        public Size DesiredSize { get; private set; }

        public Size RenderSize { get; private set; }

        public event KeyEventHandler KeyDown;

        public event RoutedEventHandler GotFocus;

        public event RoutedEventHandler LostFocus;

        public event EventHandler<GamePadButtonEventArgs> GamePadButtonDown;

        public event EventHandler<GamePadThumbStickMovedEventArgs> GamePadThumbStickMoved;

        internal UIElement VisualParent { get; private set; }

        internal IList<UIElement> VisualChildren
        {
            get { return this.visualChildren; }
        }

        /// <summary>
        /// True while the element is under the application's root visual.
        /// </summary>
        internal bool IsLive { get; private set; }

        internal override DependencyObject InheritanceParent
        {
            get { return this.VisualParent; }
        }

        internal void AddVisualChild(UIElement child)
        {
            this.InsertVisualChild(this.visualChildren.Count, child);
        }

        internal void InsertVisualChild(int index, UIElement child)
        {
            if (child == null)
            {
                return;
            }

            if (child.VisualParent != null && child.VisualParent != this)
            {
                child.VisualParent.RemoveVisualChild(child);
            }
            else if (child.VisualParent == this)
            {
                this.visualChildren.Remove(child);
            }

            this.visualChildren.Insert(Math.Min(index, this.visualChildren.Count), child);
            child.VisualParent = this;
            child.OnInheritanceParentChanged();
            if (this.IsLive)
            {
                child.GoLive();
            }
        }

        internal void RemoveVisualChild(UIElement child)
        {
            if (child == null || !this.visualChildren.Remove(child))
            {
                return;
            }

            child.VisualParent = null;
            if (child.IsLive)
            {
                child.LeaveLive();
            }

            child.OnInheritanceParentChanged();
        }

        internal void ClearVisualChildren()
        {
            foreach (var child in this.visualChildren.ToArray())
            {
                this.RemoveVisualChild(child);
            }
        }

        internal void GoLive()
        {
            if (this.IsLive)
            {
                return;
            }

            this.IsLive = true;
            this.OnGoingLive();
            this.loadedRaised = false;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.IsLive && !this.loadedRaised)
                {
                    this.loadedRaised = true;
                    this.OnLoaded();
                }
            }));

            // Loaded is raised on the parent before its children.
            foreach (var child in this.visualChildren.ToArray())
            {
                child.GoLive();
            }
        }

        internal void LeaveLive()
        {
            if (!this.IsLive)
            {
                return;
            }

            this.IsLive = false;
            foreach (var child in this.visualChildren.ToArray())
            {
                child.LeaveLive();
            }

            if (FocusManager.FocusedElement == this)
            {
                FocusManager.FocusedElement = null;
            }

            if (this.loadedRaised)
            {
                this.loadedRaised = false;
                this.OnUnloaded();
            }
        }

        internal virtual void OnGoingLive()
        {
        }

        internal virtual void OnLoaded()
        {
        }

        internal virtual void OnUnloaded()
        {
        }

        /// <summary>
        /// Inheriting properties (DataContext) follow the new parent unless set here.
        /// </summary>
        internal void OnInheritanceParentChanged()
        {
            this.OnInheritedValuesChanged();
        }

        internal virtual void OnInheritedValuesChanged()
        {
            foreach (var child in this.visualChildren.ToArray())
            {
                child.OnInheritedValuesChanged();
            }
        }

        internal bool IsVisibleInTree
        {
            get
            {
                for (UIElement element = this; element != null; element = element.VisualParent)
                {
                    if (element.Visibility != Visibility.Visible)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// This stub always calls MeasureCore and keeps no cache. In WPF and Silverlight, a
        /// collapsed element measures to a zero DesiredSize without its own measure logic running.
        /// </summary>
        public void Measure(Size availableSize)
        {
            this.DesiredSize = this.MeasureCore(availableSize);
        }

        public void Arrange(Rect finalRect)
        {
            this.RenderSize = this.ArrangeCore(new Size(finalRect.Width, finalRect.Height));
        }

        internal virtual Size MeasureCore(Size availableSize)
        {
            return new Size(0, 0);
        }

        internal virtual Size ArrangeCore(Size finalSize)
        {
            return finalSize;
        }

        /// <summary>
        /// This method is empty in this stub, so nothing is marked for layout. In WPF and
        /// Silverlight it makes the next layout pass measure the element again. Sizes here change
        /// only through UpdateLayout, Measure or Arrange.
        /// </summary>
        public void InvalidateMeasure()
        {
        }

        /// <summary>
        /// This method is also empty here. The real method marks the element for a new arrange
        /// pass.
        /// </summary>
        public void InvalidateArrange()
        {
        }

        /// <summary>
        /// Runs measure and arrange over this subtree, each element with its own size.
        /// </summary>
        public void UpdateLayout()
        {
            // In WPF and Silverlight a layout pass runs from the root, and each parent gives its
            // children their available space and final rect. This stub measures and arranges
            // children before their parent. It gives each element only its own OwnSize, with no
            // alignment or margins.
            foreach (var child in this.visualChildren.ToArray())
            {
                child.UpdateLayout();
            }

            var size = this.OwnSize;
            this.Measure(size);
            this.Arrange(new Rect(0, 0, size.Width, size.Height));
        }

        internal virtual Size OwnSize
        {
            get { return new Size(0, 0); }
        }

        protected virtual void OnGamePadButtonDown(GamePadButtonEventArgs e)
        {
        }

        internal virtual void OnKeyDownInternal(KeyEventArgs e)
        {
        }

        internal virtual void OnGotFocusInternal(RoutedEventArgs e)
        {
        }

        internal virtual void OnLostFocusInternal(RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Raises a key press on this element and each parent in turn until one handles it.
        /// </summary>
        internal void RaiseKeyDown(KeyEventArgs e)
        {
            e.OriginalSource = this;
            for (var element = this; element != null && !e.Handled; element = element.VisualParent)
            {
                element.OnKeyDownInternal(e);
                if (!e.Handled && element.KeyDown != null)
                {
                    element.KeyDown(element, e);
                }
            }
        }

        internal void RaiseGamePadButtonDown(GamePadButtonEventArgs e)
        {
            for (var element = this; element != null && !e.Handled; element = element.VisualParent)
            {
                element.OnGamePadButtonDown(e);
                if (!e.Handled && element.GamePadButtonDown != null)
                {
                    element.GamePadButtonDown(element, e);
                }
            }
        }

        internal void RaiseFocusChange(bool got)
        {
            var e = new RoutedEventArgs { OriginalSource = this };
            for (var element = this; element != null; element = element.VisualParent)
            {
                if (got)
                {
                    element.OnGotFocusInternal(e);
                    if (element.GotFocus != null)
                    {
                        element.GotFocus(element, e);
                    }
                }
                else
                {
                    element.OnLostFocusInternal(e);
                    if (element.LostFocus != null)
                    {
                        element.LostFocus(element, e);
                    }
                }
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(FrameworkElement), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), new PropertyMetadata(null));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty HorizontalAlignmentProperty =
            DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(FrameworkElement), new PropertyMetadata(HorizontalAlignment.Stretch));

        public static readonly DependencyProperty VerticalAlignmentProperty =
            DependencyProperty.Register("VerticalAlignment", typeof(VerticalAlignment), typeof(FrameworkElement), new PropertyMetadata(VerticalAlignment.Stretch));

        public static readonly DependencyProperty StyleProperty =
            DependencyProperty.Register("Style", typeof(Style), typeof(FrameworkElement), new PropertyMetadata(null, OnStyleChanged));

        public static readonly DependencyProperty TagProperty =
            DependencyProperty.Register("Tag", typeof(object), typeof(FrameworkElement), new PropertyMetadata(null));

        public static readonly DependencyProperty ActualWidthProperty =
            DependencyProperty.Register("ActualWidth", typeof(double), typeof(FrameworkElement), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ActualHeightProperty =
            DependencyProperty.Register("ActualHeight", typeof(double), typeof(FrameworkElement), new PropertyMetadata(0.0));

        private ResourceDictionary resources;
        private Dictionary<string, object> nameScope;
        private Size reportedSize;
        private bool sizeChangedQueued;

        static FrameworkElement()
        {
            DataContextProperty.Inherits = true;
        }

        public FrameworkElement()
        {
        }

        public string Name
        {
            get { return (string)this.GetValue(NameProperty); }
            set { this.SetValue(NameProperty, value); }
        }

        public object DataContext
        {
            get { return this.GetValue(DataContextProperty); }
            set { this.SetValue(DataContextProperty, value); }
        }

        public double Width
        {
            get { return (double)this.GetValue(WidthProperty); }
            set { this.SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)this.GetValue(HeightProperty); }
            set { this.SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// Width where set, else what the element measures (0 for most).
        /// </summary>
        public double ActualWidth
        {
            // The real ActualWidth is the width from the last layout, which is 0 before any
            // layout. Here it is read straight from Width, or from MeasureText when Width is NaN.
            // ActualWidthProperty is not read.
            get { return double.IsNaN(this.Width) ? this.MeasureText().Width : this.Width; }
        }

        public double ActualHeight
        {
            get { return double.IsNaN(this.Height) ? this.MeasureText().Height : this.Height; }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)this.GetValue(HorizontalAlignmentProperty); }
            set { this.SetValue(HorizontalAlignmentProperty, value); }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)this.GetValue(VerticalAlignmentProperty); }
            set { this.SetValue(VerticalAlignmentProperty, value); }
        }

        public Style Style
        {
            get { return (Style)this.GetValue(StyleProperty); }
            set { this.SetValue(StyleProperty, value); }
        }

        public object Tag
        {
            get { return this.GetValue(TagProperty); }
            set { this.SetValue(TagProperty, value); }
        }

        public ResourceDictionary Resources
        {
            get { return this.resources ?? (this.resources = new ResourceDictionary()); }
            set { this.resources = value; }
        }

        public DependencyObject Parent
        {
            get { return this.LogicalParent ?? this.VisualParent; }
        }

        /// <summary>
        /// A parent that holds this element without it being in the visual tree (a content not
        /// shown yet).
        /// </summary>
        internal DependencyObject LogicalParent { get; set; }

        internal override DependencyObject InheritanceParent
        {
            get { return this.VisualParent ?? this.LogicalParent; }
        }

        /// <summary>
        /// The control whose template created this element.
        /// </summary>
        internal FrameworkElement TemplatedParent { get; set; }

        public event RoutedEventHandler Loaded;

        public event RoutedEventHandler Unloaded;

        public event SizeChangedEventHandler SizeChanged;

        internal bool HasNameScope
        {
            get { return this.nameScope != null; }
        }

        internal void EnsureNameScope()
        {
            if (this.nameScope == null)
            {
                this.nameScope = new Dictionary<string, object>();
            }
        }

        internal void RegisterName(string name, object element)
        {
            this.EnsureNameScope();
            this.nameScope[name] = element;
        }

        internal object LookupOwnName(string name)
        {
            object found = null;
            if (this.nameScope != null)
            {
                this.nameScope.TryGetValue(name, out found);
            }

            return found;
        }

        /// <summary>
        /// Looks the name up in this element's name scope (its own or the nearest one above),
        /// then in the scopes further up, then among the descendants created in code.
        /// </summary>
        public object FindName(string name)
        {
            // In WPF and Silverlight, FindName looks only in name scopes. After the scopes, this
            // stub also searches the visual descendants by their Name property, so an element that
            // was only named in code is found too.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            for (DependencyObject current = this; current != null;)
            {
                var element = current as FrameworkElement;
                if (element == null)
                {
                    break;
                }

                var found = element.LookupOwnName(name);
                if (found != null)
                {
                    return found;
                }

                if (element.TemplatedParent != null && element.HasNameScope)
                {
                    break;
                }

                current = element.Parent;
            }

            return FindDescendantByName(this, name);
        }

        private static FrameworkElement FindDescendantByName(UIElement element, string name)
        {
            foreach (var child in element.VisualChildren)
            {
                var fe = child as FrameworkElement;
                if (fe != null && fe.Name == name)
                {
                    return fe;
                }

                var found = FindDescendantByName(child, name);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        public BindingExpression SetBinding(DependencyProperty dp, Binding binding)
        {
            return (BindingExpression)BindingOperations.SetBinding(this, dp, binding);
        }

        public BindingExpression GetBindingExpression(DependencyProperty dp)
        {
            return this.GetExpression(dp) as BindingExpression;
        }

        public virtual void OnApplyTemplate()
        {
        }

        protected virtual Size MeasureOverride(Size availableSize)
        {
            return new Size(0, 0);
        }

        protected virtual Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        /// <summary>
        /// The real FrameworkElement applies Width, Height, minimum and maximum limits and margins
        /// around MeasureOverride. This stub passes availableSize through unchanged.
        /// </summary>
        internal override Size MeasureCore(Size availableSize)
        {
            return this.MeasureOverride(availableSize);
        }

        /// <summary>
        /// SizeChanged comes after the layout pass, on the dispatcher, once for the sizes the
        /// element went through, and only when its size differs from the one last reported.
        /// </summary>
        internal override Size ArrangeCore(Size finalSize)
        {
            // The real ArrangeCore also fits the element within finalSize by its alignments and
            // margins. This stub takes the result of ArrangeOverride unchanged as the render size.
            var size = this.ArrangeOverride(finalSize);
            if (this.SizeChanged != null && !this.sizeChangedQueued && (this.reportedSize.Width != size.Width || this.reportedSize.Height != size.Height))
            {
                this.sizeChangedQueued = true;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.sizeChangedQueued = false;
                    var previous = this.reportedSize;
                    var now = this.RenderSize;
                    if (this.SizeChanged != null && (previous.Width != now.Width || previous.Height != now.Height))
                    {
                        this.reportedSize = now;
                        this.SizeChanged(this, new SizeChangedEventArgs(previous, now) { OriginalSource = this });
                    }
                }));
            }

            return size;
        }

        internal override Size OwnSize
        {
            get { return new Size(this.ActualWidth, this.ActualHeight); }
        }

        /// <summary>
        /// The size an element without Width/Height reports: none, except for text.
        /// </summary>
        internal virtual Size MeasureText()
        {
            return new Size(0, 0);
        }

        internal override void OnLoaded()
        {
            if (this.Loaded != null)
            {
                this.Loaded(this, new RoutedEventArgs { OriginalSource = this });
            }
        }

        internal override void OnUnloaded()
        {
            if (this.Unloaded != null)
            {
                this.Unloaded(this, new RoutedEventArgs { OriginalSource = this });
            }
        }

        internal override void OnPropertyChangedInternal(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Inherits)
            {
                this.lastInherited[e.Property] = e.NewValue;
                foreach (var child in this.VisualChildren.ToArray())
                {
                    child.OnInheritedValuesChanged();
                }
            }
        }

        private readonly Dictionary<DependencyProperty, object> lastInherited = new Dictionary<DependencyProperty, object>();

        internal override void OnInheritedValuesChanged()
        {
            var dp = DataContextProperty;
            if (!this.HasOwnValue(dp))
            {
                object last;
                this.lastInherited.TryGetValue(dp, out last);
                var now = this.GetValue(dp);
                this.lastInherited[dp] = now;
                if (!Equals(last, now))
                {
                    this.OnValueChanged(new DependencyPropertyChangedEventArgs(dp, last, now));
                }
            }

            foreach (var expression in this.Expressions)
            {
                expression.OnInheritanceChanged();
            }

            base.OnInheritedValuesChanged();
        }

        private static void OnStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement)d;
            element.ClearStyleValues(false);
            var style = e.NewValue as Style;
            if (style != null)
            {
                style.ApplyTo(element, false);
            }
        }
    }
}
