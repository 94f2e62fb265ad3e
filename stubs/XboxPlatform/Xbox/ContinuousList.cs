// Stands in for the console SDK's continuous list: a vertical list that shows a page of its items
// at a time (the rest are collapsed), pages forwards and backwards, brings an item into view and
// moves focus between items with up and down, reporting the items in view as they change.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Microsoft.Xbox.Controls
{
    public class ItemsInViewChangedEventArgs : EventArgs
    {
        public ItemsInViewChangedEventArgs(IList addedItems, IList removedItems)
        {
            this.AddedItems = addedItems;
            this.RemovedItems = removedItems;
        }

        public IList AddedItems { get; private set; }

        public IList RemovedItems { get; private set; }
    }

    public class ContinuousListItem : ContentControl
    {
        public ContinuousListItem()
        {
            this.IsTabStop = false;
        }
    }

    public class ContinuousList : ItemsControl
    {
        /// <summary>
        /// How many items one page shows.
        /// </summary>
        private const int PageSize = 8;

        private int firstInView;
        private List<object> itemsInView = new List<object>();
        private bool refreshQueued;

        public ContinuousList()
        {
            this.IsTabStop = false;
        }

        public event EventHandler<ItemsInViewChangedEventArgs> ItemsInViewChanged;

        public IList ItemsInView
        {
            get { return this.itemsInView; }
        }

        public bool CanGoToNextPage
        {
            get { return this.firstInView + PageSize < this.ItemList.Count; }
        }

        public bool CanGoToPreviousPage
        {
            get { return this.firstInView > 0; }
        }

        public void GoToNextPage()
        {
            this.ShowFrom(Math.Min(this.firstInView + PageSize, Math.Max(0, this.ItemList.Count - PageSize)));
        }

        public void GoToPreviousPage()
        {
            this.ShowFrom(Math.Max(0, this.firstInView - PageSize));
        }

        /// <summary>
        /// Scrolls as little as needed for the item at the index to be in view.
        /// </summary>
        public void BringIntoView(int index)
        {
            if (index < this.firstInView)
            {
                this.ShowFrom(index);
            }
            else if (index >= this.firstInView + PageSize)
            {
                this.ShowFrom(index - PageSize + 1);
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ContinuousListItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ContinuousListItem;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var index = this.ItemContainerGenerator.IndexFromContainer(element);
            ((UIElement)element).Visibility = index >= this.firstInView && index < this.firstInView + PageSize ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// A new source starts at its first item; the items in view are worked out once the
        /// changes at hand are done.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.firstInView = 0;
            }

            if (!this.refreshQueued)
            {
                this.refreshQueued = true;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.refreshQueued = false;
                    this.ShowFrom(Math.Min(this.firstInView, Math.Max(0, this.ItemList.Count - 1)));
                }));
            }
        }

        /// <summary>
        /// Up and down move focus to the first control of the previous or next item.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || (e.Key != Key.Down && e.Key != Key.Up))
            {
                return;
            }

            var focused = FocusManager.GetFocusedElement() as UIElement;
            var containers = this.Containers;
            var current = -1;
            for (var i = 0; i < containers.Count && current < 0; i++)
            {
                for (var element = focused; element != null; element = element.VisualParent)
                {
                    if (element == containers[i])
                    {
                        current = i;
                        break;
                    }
                }
            }

            var next = current + (e.Key == Key.Down ? 1 : -1);
            if (current < 0 || next < 0 || next >= containers.Count)
            {
                return;
            }

            this.BringIntoView(next);
            var target = FirstControl(containers[next] as UIElement);
            if (target != null && target.Focus())
            {
                e.Handled = true;
            }
        }

        private static Control FirstControl(UIElement element)
        {
            foreach (var child in element == null ? new UIElement[0] : element.VisualChildren.ToArray())
            {
                var control = child as Control;
                if (control != null && control.IsTabStop)
                {
                    return control;
                }

                control = FirstControl(child);
                if (control != null)
                {
                    return control;
                }
            }

            return null;
        }

        private void ShowFrom(int first)
        {
            var items = this.ItemList;
            this.firstInView = Math.Max(0, first);
            var inView = new List<object>();
            for (var i = 0; i < items.Count; i++)
            {
                var visible = i >= this.firstInView && i < this.firstInView + PageSize;
                if (visible)
                {
                    inView.Add(items[i]);
                }

                var container = this.ItemContainerGenerator.ContainerFromIndex(i) as UIElement;
                if (container != null)
                {
                    container.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
                }
            }

            var added = inView.Where(item => !this.itemsInView.Contains(item)).ToList();
            var removed = this.itemsInView.Where(item => !inView.Contains(item)).ToList();
            this.itemsInView = inView;
            if ((added.Count > 0 || removed.Count > 0) && this.ItemsInViewChanged != null)
            {
                this.ItemsInViewChanged(this, new ItemsInViewChangedEventArgs(added, removed));
            }
        }
    }
}
