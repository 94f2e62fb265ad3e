// Stands in for the console SDK's pivot: a row of page headers and the pages, of which the
// selected one is shown; the shoulder buttons move to the next or previous page, and an item's
// voice command selects it; the focus moves with the page. Nothing is drawn.
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Microsoft.Xbox.Controls
{
    public class PivotItem : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(PivotItem), new PropertyMetadata(null));

        public object Header
        {
            get { return this.GetValue(HeaderProperty); }
            set { this.SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// The voice command that selects this item.
        /// </summary>
        public VuiCommand VuiCommand { get; set; }
    }

    public class Pivot : ItemsControl
    {
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Pivot), new PropertyMetadata(0, OnSelectedIndexChanged));

        public int SelectedIndex
        {
            get { return (int)this.GetValue(SelectedIndexProperty); }
            set { this.SetValue(SelectedIndexProperty, value); }
        }

        public object SelectedItem
        {
            get
            {
                var items = this.ItemList;
                return this.SelectedIndex >= 0 && this.SelectedIndex < items.Count ? items[this.SelectedIndex] : null;
            }

            set
            {
                this.SelectedIndex = this.ItemList.IndexOf(value);
            }
        }

        private readonly StackPanel headers = new StackPanel { Orientation = Orientation.Horizontal };

        public event SelectionChangedEventHandler SelectionChanged;

        internal override void OnGoingLive()
        {
            base.OnGoingLive();
            if (!this.VisualChildren.Contains(this.headers))
            {
                this.InsertVisualChild(0, this.headers);
            }

            this.ShowHeaders();
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            this.ShowHeaders();
        }

        /// <summary>
        /// One text a page, showing its header.
        /// </summary>
        private void ShowHeaders()
        {
            this.headers.Children.Clear();
            foreach (var item in this.ItemList.OfType<PivotItem>())
            {
                var header = new TextBlock();
                header.SetBinding(TextBlock.TextProperty, new Binding("Header") { Source = item });
                this.headers.Children.Add(header);
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new PivotItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is PivotItem;
        }

        /// <summary>
        /// Only the selected page is visible.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ((UIElement)element).Visibility = Equals(item, this.SelectedItem) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The right shoulder selects the next page and the left one the previous, wrapping round.
        /// </summary>
        protected override void OnGamePadButtonDown(GamePadButtonEventArgs e)
        {
            base.OnGamePadButtonDown(e);
            var count = this.ItemList.Count;
            if (e.Handled || count == 0 || (e.Button != GamePadButton.RightShoulder && e.Button != GamePadButton.LeftShoulder))
            {
                return;
            }

            e.Handled = true;
            this.SelectedIndex = (this.SelectedIndex + (e.Button == GamePadButton.RightShoulder ? 1 : count - 1)) % count;
        }

        /// <summary>
        /// The focus, which was on the page left, goes to the page shown.
        /// </summary>
        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pivot = (Pivot)d;
            var items = pivot.ItemList;
            var oldIndex = (int)e.OldValue;
            var left = pivot.ItemContainerGenerator.ContainerFromIndex(oldIndex) as UIElement;
            var focused = FocusManager.GetFocusedElement() as UIElement;
            while (focused != null && focused != left)
            {
                focused = focused.VisualParent;
            }

            var removed = oldIndex >= 0 && oldIndex < items.Count ? new[] { items[oldIndex] } : new object[0];
            var added = pivot.SelectedItem == null ? new object[0] : new[] { pivot.SelectedItem };
            for (var i = 0; i < items.Count; i++)
            {
                var container = pivot.ItemContainerGenerator.ContainerFromIndex(i) as UIElement;
                if (container != null)
                {
                    container.Visibility = i == pivot.SelectedIndex ? Visibility.Visible : Visibility.Collapsed;
                }
            }

            var shown = pivot.ItemContainerGenerator.ContainerFromIndex(pivot.SelectedIndex) as Control;
            if (focused != null && shown != null)
            {
                shown.Focus();
            }

            if (pivot.SelectionChanged != null)
            {
                pivot.SelectionChanged(pivot, new SelectionChangedEventArgs((IList)removed, (IList)added) { OriginalSource = pivot });
            }
        }
    }
}
