// Stands in for the console's XAML runtime: items controls (containers made from the item
// template for each item), their generator, and the panels.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class ItemsPanelTemplate : FrameworkTemplate
    {
    }

    public sealed class ItemCollection : ObservableCollection<object>
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            this.RemovedItems = removedItems;
            this.AddedItems = addedItems;
        }

        public IList AddedItems { get; private set; }

        public IList RemovedItems { get; private set; }
    }

    public sealed class ItemContainerGenerator
    {
        private readonly ItemsControl owner;

        internal ItemContainerGenerator(ItemsControl owner)
        {
            this.owner = owner;
        }

        public DependencyObject ContainerFromIndex(int index)
        {
            var containers = this.owner.Containers;
            return index >= 0 && index < containers.Count ? containers[index] : null;
        }

        public DependencyObject ContainerFromItem(object item)
        {
            var index = this.owner.ItemList.IndexOf(item);
            return this.ContainerFromIndex(index);
        }

        public int IndexFromContainer(DependencyObject container)
        {
            return this.owner.Containers.IndexOf(container);
        }
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl), new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ItemsControl), new PropertyMetadata(null, OnItemTemplateChanged));

        /// <summary>
        /// ItemsPanel shares the item-template callback. A new panel template therefore only
        /// regenerates the containers inside the panel already attached, and it is used only when
        /// no host panel exists yet. In WPF, a changed ItemsPanel makes the control build a new
        /// items panel.
        /// </summary>
        public static readonly DependencyProperty ItemsPanelProperty =
            DependencyProperty.Register("ItemsPanel", typeof(ItemsPanelTemplate), typeof(ItemsControl), new PropertyMetadata(null, OnItemTemplateChanged));

        private readonly ItemCollection items = new ItemCollection();
        private readonly List<DependencyObject> containers = new List<DependencyObject>();
        private INotifyCollectionChanged observedSource;
        private Panel itemsHost;
        private bool syncingItems;

        public ItemsControl()
        {
            this.ItemContainerGenerator = new ItemContainerGenerator(this);
            this.items.CollectionChanged += (s, e) =>
            {
                // With ItemsSource set, changes made directly to Items are ignored here and wiped
                // out by the next sync from the source. WPF and Silverlight instead throw
                // InvalidOperationException when Items is modified in that state.
                if (this.ItemsSource == null && !this.syncingItems)
                {
                    this.OnItemsChanged(e);
                    this.Regenerate(e);
                }
            };
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)this.GetValue(ItemTemplateProperty); }
            set { this.SetValue(ItemTemplateProperty, value); }
        }

        public ItemsPanelTemplate ItemsPanel
        {
            get { return (ItemsPanelTemplate)this.GetValue(ItemsPanelProperty); }
            set { this.SetValue(ItemsPanelProperty, value); }
        }

        /// <summary>
        /// The items; with ItemsSource set, a copy of the source's that follows it.
        /// </summary>
        public ItemCollection Items
        {
            get { return this.items; }
        }

        public ItemContainerGenerator ItemContainerGenerator { get; private set; }

        /// <summary>
        /// The items shown: the source's when set, else the Items collection.
        /// </summary>
        internal IList ItemList
        {
            get
            {
                var source = this.ItemsSource;
                return source == null ? (IList)this.items : source.Cast<object>().ToList();
            }
        }

        internal IList<DependencyObject> Containers
        {
            get { return this.containers; }
        }

        public static ItemsControl ItemsControlFromItemContainer(DependencyObject container)
        {
            var element = container as UIElement;
            var panel = element == null ? null : element.VisualParent as Panel;
            return panel == null ? null : panel.ItemsOwner;
        }

        protected virtual DependencyObject GetContainerForItemOverride()
        {
            return new ContentPresenter();
        }

        protected virtual bool IsItemItsOwnContainerOverride(object item)
        {
            return item is UIElement;
        }

        protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            var presenter = element as ContentPresenter;
            var contentControl = element as ContentControl;
            if (element == item)
            {
                return;
            }

            if (presenter != null)
            {
                presenter.ContentTemplate = this.ItemTemplate;
                presenter.Content = item;
                presenter.DataContext = item;
            }
            else if (contentControl != null)
            {
                contentControl.ContentTemplate = this.ItemTemplate;
                contentControl.Content = item;
                contentControl.DataContext = item;
            }
        }

        protected virtual void ClearContainerForItemOverride(DependencyObject element, object item)
        {
        }

        protected virtual void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// The panel is the ItemsPresenter's (in the template) or the control's own child.
        /// </summary>
        internal void AttachItemsHost(Panel panel)
        {
            this.itemsHost = panel;
            panel.ItemsOwner = this;
            this.Regenerate();
        }

        internal Panel CreateItemsPanel()
        {
            var template = this.ItemsPanel;
            var panel = template == null ? null : template.LoadContent(this) as Panel;
            return panel ?? new StackPanel();
        }

        internal override void OnGoingLive()
        {
            base.OnGoingLive();
            if (this.itemsHost == null && this.TemplateRoot == null)
            {
                var panel = this.CreateItemsPanel();
                this.AddVisualChild(panel);
                this.AttachItemsHost(panel);
            }
        }

        /// <summary>
        /// Items added at the end get their containers alone; any other change rebuilds them all.
        /// </summary>
        private void Regenerate(NotifyCollectionChangedEventArgs e)
        {
            var list = this.ItemList;
            // Any change other than appending at the end clears and recreates every container, so
            // a removal, replace or move also discards the containers of untouched items. The real
            // generator adds or removes only the containers of the affected items.
            if (this.itemsHost == null || e.Action != NotifyCollectionChangedAction.Add || e.NewStartingIndex != this.containers.Count || list.Count != this.containers.Count + e.NewItems.Count)
            {
                this.Regenerate();
                return;
            }

            foreach (var item in e.NewItems)
            {
                this.AddContainer(item);
            }
        }

        private void AddContainer(object item)
        {
            var container = this.IsItemItsOwnContainerOverride(item) ? (DependencyObject)item : this.GetContainerForItemOverride();
            this.containers.Add(container);
            this.PrepareContainerForItemOverride(container, item);
            var element = container as UIElement;
            if (element != null)
            {
                this.itemsHost.Children.Add(element);
            }
        }

        internal void Regenerate()
        {
            if (this.itemsHost == null)
            {
                return;
            }

            var list = this.ItemList;
            for (var i = 0; i < this.containers.Count; i++)
            {
                this.ClearContainerForItemOverride(this.containers[i], i < list.Count ? list[i] : null);
            }

            this.itemsHost.Children.Clear();
            this.containers.Clear();
            foreach (var item in list)
            {
                this.AddContainer(item);
            }
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.SyncItems();
            this.OnItemsChanged(e);
            this.Regenerate(e);
        }

        private void SyncItems()
        {
            this.syncingItems = true;
            try
            {
                this.items.Clear();
                foreach (var item in this.ItemsSource ?? new object[0])
                {
                    this.items.Add(item);
                }
            }
            finally
            {
                this.syncingItems = false;
            }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ItemsControl)d;
            if (control.observedSource != null)
            {
                control.observedSource.CollectionChanged -= control.OnSourceCollectionChanged;
            }

            control.observedSource = e.NewValue as INotifyCollectionChanged;
            if (control.observedSource != null)
            {
                control.observedSource.CollectionChanged += control.OnSourceCollectionChanged;
            }

            control.SyncItems();
            control.OnItemsChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            control.Regenerate();
        }

        private static void OnItemTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ItemsControl)d).Regenerate();
        }
    }

    /// <summary>
    /// Marks where an items control's template puts the items panel.
    /// </summary>
    public class ItemsPresenter : FrameworkElement
    {
        internal override void OnGoingLive()
        {
            this.Attach();
        }

        internal void Attach()
        {
            var owner = this.TemplatedParent as ItemsControl;
            if (owner == null || this.VisualChildren.Count > 0)
            {
                return;
            }

            var panel = owner.CreateItemsPanel();
            this.AddVisualChild(panel);
            owner.AttachItemsHost(panel);
        }
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly Panel owner;

        internal UIElementCollection(Panel owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            this.owner.InsertVisualChild(index, item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            this.owner.RemoveVisualChild(item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            this.owner.RemoveVisualChild(this[index]);
            base.SetItem(index, item);
            this.owner.InsertVisualChild(index, item);
        }

        protected override void ClearItems()
        {
            foreach (var item in this.ToArray())
            {
                this.owner.RemoveVisualChild(item);
            }

            base.ClearItems();
        }
    }

    [ContentProperty("Children")]
    public abstract class Panel : FrameworkElement
    {
        protected Panel()
        {
            this.Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        internal ItemsControl ItemsOwner { get; set; }
    }

    public class StackPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(StackPanel), new PropertyMetadata(Orientation.Vertical));

        public Orientation Orientation
        {
            get { return (Orientation)this.GetValue(OrientationProperty); }
            set { this.SetValue(OrientationProperty, value); }
        }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty ZIndexProperty =
            DependencyProperty.RegisterAttached("ZIndex", typeof(int), typeof(Canvas), new PropertyMetadata(0));

        public static int GetZIndex(UIElement element)
        {
            return (int)element.GetValue(ZIndexProperty);
        }

        public static void SetZIndex(UIElement element, int value)
        {
            element.SetValue(ZIndexProperty, value);
        }
    }

    public class RowDefinition : DependencyObject
    {
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(GridLength), typeof(RowDefinition), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));

        public GridLength Height
        {
            get { return (GridLength)this.GetValue(HeightProperty); }
            set { this.SetValue(HeightProperty, value); }
        }
    }

    public class ColumnDefinition : DependencyObject
    {
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(GridLength), typeof(ColumnDefinition), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));

        public GridLength Width
        {
            get { return (GridLength)this.GetValue(WidthProperty); }
            set { this.SetValue(WidthProperty, value); }
        }
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty =
            DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), new PropertyMetadata(0));

        public static readonly DependencyProperty ColumnProperty =
            DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), new PropertyMetadata(0));

        private readonly List<RowDefinition> rows = new List<RowDefinition>();
        private readonly List<ColumnDefinition> columns = new List<ColumnDefinition>();

        public IList<RowDefinition> RowDefinitions
        {
            get { return this.rows; }
        }

        public IList<ColumnDefinition> ColumnDefinitions
        {
            get { return this.columns; }
        }

        public static int GetRow(FrameworkElement element)
        {
            return (int)element.GetValue(RowProperty);
        }

        public static int GetColumn(FrameworkElement element)
        {
            return (int)element.GetValue(ColumnProperty);
        }
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        public static readonly DependencyProperty ChildProperty =
            DependencyProperty.Register("Child", typeof(UIElement), typeof(Border), new PropertyMetadata(null, OnChildChanged));

        public static readonly DependencyProperty BackgroundProperty =
            DependencyProperty.Register("Background", typeof(Brush), typeof(Border), new PropertyMetadata(null));

        public UIElement Child
        {
            get { return (UIElement)this.GetValue(ChildProperty); }
            set { this.SetValue(ChildProperty, value); }
        }

        public Brush Background
        {
            get { return (Brush)this.GetValue(BackgroundProperty); }
            set { this.SetValue(BackgroundProperty, value); }
        }

        private static void OnChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var border = (Border)d;
            border.RemoveVisualChild(e.OldValue as UIElement);
            border.AddVisualChild(e.NewValue as UIElement);
        }
    }
}
