// Stands in for the console's XAML runtime: the dependency property system (values, defaults,
// change callbacks, inheritance of DataContext, listeners for bindings).
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            this.Property = property;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
        {
            this.DefaultValue = defaultValue;
        }

        /// <summary>
        /// Without a default value the property's type gives it (false, 0, null).
        /// </summary>
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
        {
            this.PropertyChangedCallback = propertyChangedCallback;
            this.UsesTypeDefault = true;
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            this.DefaultValue = defaultValue;
            this.PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }

        public PropertyChangedCallback PropertyChangedCallback { get; private set; }

        internal bool UsesTypeDefault { get; private set; }
    }

    public sealed class DependencyProperty
    {
        public static readonly object UnsetValue = new NamedObject("DependencyProperty.UnsetValue");

        private static readonly Dictionary<Type, Dictionary<string, DependencyProperty>> registered = new Dictionary<Type, Dictionary<string, DependencyProperty>>();

        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata, bool attached)
        {
            this.Name = name;
            this.PropertyType = propertyType;
            this.OwnerType = ownerType;
            this.Metadata = metadata;
            this.IsAttached = attached;
        }

        public string Name { get; private set; }

        public Type PropertyType { get; private set; }

        public Type OwnerType { get; private set; }

        internal PropertyMetadata Metadata { get; private set; }

        internal bool IsAttached { get; private set; }

        internal bool Inherits { get; set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return Add(new DependencyProperty(name, propertyType, ownerType, typeMetadata, false));
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Add(new DependencyProperty(name, propertyType, ownerType, defaultMetadata, true));
        }

        internal object GetDefaultValue()
        {
            if (this.Metadata != null && !this.Metadata.UsesTypeDefault)
            {
                return this.Metadata.DefaultValue;
            }

            return this.PropertyType.IsValueType ? Activator.CreateInstance(this.PropertyType) : null;
        }

        /// <summary>
        /// Finds a property by owner type (or one of its bases) and name, as XAML names them.
        /// </summary>
        internal static DependencyProperty Find(Type ownerType, string name)
        {
            for (var type = ownerType; type != null; type = type.BaseType)
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                lock (registered)
                {
                    Dictionary<string, DependencyProperty> byName;
                    DependencyProperty property;
                    if (registered.TryGetValue(type, out byName) && byName.TryGetValue(name, out property))
                    {
                        return property;
                    }
                }
            }

            return null;
        }

        private static DependencyProperty Add(DependencyProperty property)
        {
            lock (registered)
            {
                Dictionary<string, DependencyProperty> byName;
                if (!registered.TryGetValue(property.OwnerType, out byName))
                {
                    registered[property.OwnerType] = byName = new Dictionary<string, DependencyProperty>();
                }

                // Registering a name twice for one owner type replaces the earlier property in
                // this stub, whereas WPF throws ArgumentException.
                byName[property.Name] = property;
            }

            return property;
        }

        public override string ToString()
        {
            return this.OwnerType.Name + "." + this.Name;
        }

        private sealed class NamedObject
        {
            private readonly string name;

            public NamedObject(string name)
            {
                this.name = name;
            }

            public override string ToString()
            {
                return this.name;
            }
        }
    }

    public class DependencyObject
    {
        // Highest first: animation, local (set or bound), explicit style, theme style; then the
        // inherited value and the default.
        private readonly Dictionary<DependencyProperty, object> animatedValues = new Dictionary<DependencyProperty, object>();
        private readonly Dictionary<DependencyProperty, object> localValues = new Dictionary<DependencyProperty, object>();
        private readonly Dictionary<DependencyProperty, object> styleValues = new Dictionary<DependencyProperty, object>();
        private readonly Dictionary<DependencyProperty, object> themeValues = new Dictionary<DependencyProperty, object>();
        private Dictionary<DependencyProperty, BindingExpressionBase> expressions;
        private Dictionary<DependencyProperty, List<Action>> listeners;
        private bool settingFromExpression;

        protected DependencyObject()
        {
        }

        public Dispatcher Dispatcher
        {
            get { return Deployment.Current.Dispatcher; }
        }

        public bool CheckAccess()
        {
            return this.Dispatcher.CheckAccess();
        }

        /// <summary>
        /// The object whose values inheriting properties fall back to.
        /// </summary>
        internal virtual DependencyObject InheritanceParent
        {
            get { return null; }
        }

        /// <summary>
        /// This stub reads values from any thread, and SetValue writes from any thread, without a
        /// dispatcher check; WPF and Silverlight throw when a DependencyObject is used off the
        /// thread of its Dispatcher.
        /// </summary>
        public object GetValue(DependencyProperty dp)
        {
            if (dp == null)
            {
                throw new ArgumentNullException("dp");
            }

            object value;
            if (this.animatedValues.TryGetValue(dp, out value)
                || this.localValues.TryGetValue(dp, out value)
                || this.styleValues.TryGetValue(dp, out value)
                || this.themeValues.TryGetValue(dp, out value))
            {
                return value;
            }

            if (dp.Inherits)
            {
                var parent = this.InheritanceParent;
                if (parent != null)
                {
                    return parent.GetValue(dp);
                }
            }

            return this.GetDefaultValue(dp);
        }

        internal virtual object GetDefaultValue(DependencyProperty dp)
        {
            return dp.GetDefaultValue();
        }

        public object ReadLocalValue(DependencyProperty dp)
        {
            BindingExpressionBase expression;
            if (this.expressions != null && this.expressions.TryGetValue(dp, out expression))
            {
                return expression;
            }

            object value;
            return this.localValues.TryGetValue(dp, out value) ? value : DependencyProperty.UnsetValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            if (dp == null)
            {
                throw new ArgumentNullException("dp");
            }

            var expression = value as BindingExpressionBase;
            if (expression != null)
            {
                this.SetExpression(dp, expression);
                return;
            }

            BindingExpressionBase existing;
            if (!this.settingFromExpression && this.expressions != null && this.expressions.TryGetValue(dp, out existing))
            {
                if (existing.IsTwoWay)
                {
                    this.SetLayer(this.localValues, dp, value);
                    existing.OnTargetChanged();
                    return;
                }

                this.RemoveExpression(dp);
            }

            // The value is stored here without being checked against the property's type; WPF and
            // Silverlight throw ArgumentException for a value of the wrong type.
            this.SetLayer(this.localValues, dp, value);
        }

        public void ClearValue(DependencyProperty dp)
        {
            this.RemoveExpression(dp);
            this.ClearLayer(this.localValues, dp);
        }

        internal void SetValueFromExpression(DependencyProperty dp, object value)
        {
            this.settingFromExpression = true;
            try
            {
                this.SetLayer(this.localValues, dp, value);
            }
            finally
            {
                this.settingFromExpression = false;
            }
        }

        internal void SetExpression(DependencyProperty dp, BindingExpressionBase expression)
        {
            this.RemoveExpression(dp);
            if (this.expressions == null)
            {
                this.expressions = new Dictionary<DependencyProperty, BindingExpressionBase>();
            }

            this.expressions[dp] = expression;
            expression.Attach(this, dp);
        }

        internal BindingExpressionBase GetExpression(DependencyProperty dp)
        {
            BindingExpressionBase expression = null;
            if (this.expressions != null)
            {
                this.expressions.TryGetValue(dp, out expression);
            }

            return expression;
        }

        internal IEnumerable<BindingExpressionBase> Expressions
        {
            get
            {
                return this.expressions == null ? new BindingExpressionBase[0] : new List<BindingExpressionBase>(this.expressions.Values).ToArray();
            }
        }

        private void RemoveExpression(DependencyProperty dp)
        {
            BindingExpressionBase existing;
            if (this.expressions != null && this.expressions.TryGetValue(dp, out existing))
            {
                this.expressions.Remove(dp);
                existing.Detach();
            }
        }

        internal void SetStyleValue(DependencyProperty dp, object value, bool theme)
        {
            this.SetLayer(theme ? this.themeValues : this.styleValues, dp, value);
        }

        internal void ClearStyleValues(bool theme)
        {
            var layer = theme ? this.themeValues : this.styleValues;
            foreach (var dp in new List<DependencyProperty>(layer.Keys))
            {
                this.ClearLayer(layer, dp);
            }
        }

        internal void SetAnimatedValue(DependencyProperty dp, object value)
        {
            this.SetLayer(this.animatedValues, dp, value);
        }

        internal void ClearAnimatedValue(DependencyProperty dp)
        {
            this.ClearLayer(this.animatedValues, dp);
        }

        private void SetLayer(Dictionary<DependencyProperty, object> layer, DependencyProperty dp, object value)
        {
            var oldValue = this.GetValue(dp);
            layer[dp] = value;
            this.RaiseIfChanged(dp, oldValue);
        }

        private void ClearLayer(Dictionary<DependencyProperty, object> layer, DependencyProperty dp)
        {
            if (!layer.ContainsKey(dp))
            {
                return;
            }

            var oldValue = this.GetValue(dp);
            layer.Remove(dp);
            this.RaiseIfChanged(dp, oldValue);
        }

        private void RaiseIfChanged(DependencyProperty dp, object oldValue)
        {
            var newValue = this.GetValue(dp);
            if (!Equals(oldValue, newValue))
            {
                this.OnValueChanged(new DependencyPropertyChangedEventArgs(dp, oldValue, newValue));
            }
        }

        internal bool HasOwnValue(DependencyProperty dp)
        {
            return this.animatedValues.ContainsKey(dp) || this.localValues.ContainsKey(dp) || this.styleValues.ContainsKey(dp) || this.themeValues.ContainsKey(dp);
        }

        /// <summary>
        /// Runs the property's callback, the framework's own reaction, then the listeners.
        /// </summary>
        internal void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            var metadata = e.Property.Metadata;
            if (metadata != null && metadata.PropertyChangedCallback != null)
            {
                metadata.PropertyChangedCallback(this, e);
            }

            this.OnPropertyChangedInternal(e);

            List<Action> actions;
            if (this.listeners != null && this.listeners.TryGetValue(e.Property, out actions))
            {
                foreach (var action in actions.ToArray())
                {
                    action();
                }
            }
        }

        internal virtual void OnPropertyChangedInternal(DependencyPropertyChangedEventArgs e)
        {
        }

        internal void AddListener(DependencyProperty dp, Action action)
        {
            if (this.listeners == null)
            {
                this.listeners = new Dictionary<DependencyProperty, List<Action>>();
            }

            List<Action> actions;
            if (!this.listeners.TryGetValue(dp, out actions))
            {
                this.listeners[dp] = actions = new List<Action>();
            }

            actions.Add(action);
        }

        internal void RemoveListener(DependencyProperty dp, Action action)
        {
            List<Action> actions;
            if (this.listeners != null && this.listeners.TryGetValue(dp, out actions))
            {
                actions.Remove(action);
            }
        }
    }
}
