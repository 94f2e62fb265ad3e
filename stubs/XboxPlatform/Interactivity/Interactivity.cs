// Stands in for the designer's interactivity library: behaviors attached to an element (in code
// or through Interaction.Behaviors in XAML) and the binding listener of its data helpers, which
// follows a binding's value without owning the bound property.
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : DependencyObject
    {
        private readonly Type associatedType;

        protected Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        protected DependencyObject AssociatedObject { get; private set; }

        /// <summary>
        /// Attaches to an element of the type the behavior is made for, then runs OnAttached.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            // Only the type is checked here. The interactivity library also throws when the
            // behavior is already attached to another object, and does nothing when it is attached
            // again to the same one. In this stub, a second Attach moves the behavior and runs
            // OnAttached again.
            if (dependencyObject != null && !this.associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException(this.GetType().Name + " cannot be attached to " + dependencyObject.GetType().Name);
            }

            this.AssociatedObject = dependencyObject;
            this.OnAttached();
        }

        public void Detach()
        {
            this.OnDetaching();
            this.AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    public abstract class Behavior<T> : Behavior
        where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }

    /// <summary>
    /// The behaviors of one element: each is attached when added and detached when removed.
    /// </summary>
    public sealed class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            // This stub does not refuse a behavior that is already in the collection, unlike the
            // library, which throws; here the behavior is attached again.
            base.InsertItem(index, item);
            item.Attach(this.owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var behavior in this)
            {
                behavior.Detach();
            }

            base.ClearItems();
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }

            return behaviors;
        }
    }
}

namespace Expression.Samples.Interactivity.DataHelpers
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    public delegate void ChangedHandler(object sender, BindingChangedEventArgs e);

    public class BindingChangedEventArgs : EventArgs
    {
        public BindingChangedEventArgs(DependencyPropertyChangedEventArgs e)
        {
            this.EventArgs = e;
        }

        public DependencyPropertyChangedEventArgs EventArgs { get; private set; }
    }

    /// <summary>
    /// Evaluates a binding against an element's data context on a hidden element of its own and
    /// reports each change of the value to the handler.
    /// </summary>
    public class BindingListener
    {
        private readonly ChangedHandler changedHandler;
        private Binding binding;
        private FrameworkElement element;
        private ListenerElement listener;

        public BindingListener(object owner, ChangedHandler changedHandler)
        {
            this.changedHandler = changedHandler;
        }

        public Binding Binding
        {
            get
            {
                return this.binding;
            }

            set
            {
                this.binding = value;
                this.Attach();
            }
        }

        public FrameworkElement Element
        {
            get
            {
                return this.element;
            }

            set
            {
                this.element = value;
                this.Attach();
            }
        }

        public object Value
        {
            get { return this.listener == null ? null : this.listener.GetValue(ListenerElement.ValueProperty); }
        }

        private void Attach()
        {
            if (this.listener != null)
            {
                this.listener.Owner = null;
                this.listener.ClearValue(ListenerElement.ValueProperty);
                this.listener.ClearValue(FrameworkElement.DataContextProperty);
                this.listener = null;
            }

            if (this.binding == null || this.element == null)
            {
                return;
            }

            this.listener = new ListenerElement { Owner = this };
            this.listener.SetBinding(FrameworkElement.DataContextProperty, new Binding("DataContext") { Source = this.element });
            this.listener.SetBinding(ListenerElement.ValueProperty, this.binding);
        }

        private sealed class ListenerElement : FrameworkElement
        {
            public static readonly DependencyProperty ValueProperty =
                DependencyProperty.Register("Value", typeof(object), typeof(ListenerElement), new PropertyMetadata(null, OnValueChanged));

            public BindingListener Owner { get; set; }

            private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                var owner = ((ListenerElement)d).Owner;
                if (owner != null && owner.changedHandler != null)
                {
                    owner.changedHandler(owner, new BindingChangedEventArgs(e));
                }
            }
        }
    }
}
