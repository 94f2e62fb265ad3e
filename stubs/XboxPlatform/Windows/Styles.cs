// Stands in for the console's XAML runtime: resources, styles, templates and the visual state
// manager (each group records its current state; storyboards complete at once).
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Xml.Linq;

namespace System.Windows
{
    public class ResourceDictionary : DependencyObject, IDictionary<object, object>, IDictionary
    {
        private readonly Dictionary<object, object> entries = new Dictionary<object, object>();
        private readonly List<ResourceDictionary> merged = new List<ResourceDictionary>();
        private Uri source;

        public Collection<ResourceDictionary> MergedDictionaries
        {
            get { return new MergedCollection(this.merged); }
        }

        public Uri Source
        {
            get
            {
                return this.source;
            }

            set
            {
                this.source = value;
                XamlLoader.LoadResourceDictionary(this, value);
            }
        }

        public object this[object key]
        {
            get
            {
                object value;
                return this.TryGetValue(key, out value) ? value : null;
            }

            set
            {
                this.entries[key] = value;
            }
        }

        public ICollection<object> Keys
        {
            get { return this.entries.Keys; }
        }

        public ICollection<object> Values
        {
            get { return this.entries.Values; }
        }

        public int Count
        {
            get { return this.entries.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        bool IDictionary.IsFixedSize
        {
            get { return false; }
        }

        ICollection IDictionary.Keys
        {
            get { return this.entries.Keys; }
        }

        ICollection IDictionary.Values
        {
            get { return this.entries.Values; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        public void Add(object key, object value)
        {
            this.entries.Add(key, value);
        }

        public bool Contains(object key)
        {
            object value;
            return this.TryGetValue(key, out value);
        }

        public bool ContainsKey(object key)
        {
            return this.Contains(key);
        }

        public bool Remove(object key)
        {
            return this.entries.Remove(key);
        }

        void IDictionary.Remove(object key)
        {
            this.entries.Remove(key);
        }

        public bool TryGetValue(object key, out object value)
        {
            if (this.entries.TryGetValue(key, out value))
            {
                return true;
            }

            for (var i = this.merged.Count - 1; i >= 0; i--)
            {
                if (this.merged[i].TryGetValue(key, out value))
                {
                    return true;
                }
            }

            return false;
        }

        public void Clear()
        {
            this.entries.Clear();
        }

        public void Add(KeyValuePair<object, object> item)
        {
            this.entries.Add(item.Key, item.Value);
        }

        public bool Contains(KeyValuePair<object, object> item)
        {
            return this.entries.Contains(item);
        }

        public void CopyTo(KeyValuePair<object, object>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<object, object>>)this.entries).CopyTo(array, arrayIndex);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)this.entries).CopyTo(array, index);
        }

        public bool Remove(KeyValuePair<object, object> item)
        {
            return this.entries.Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<object, object>> GetEnumerator()
        {
            return this.entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.entries.GetEnumerator();
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return this.entries.GetEnumerator();
        }

        internal IEnumerable<object> AllValues
        {
            get { return this.entries.Values.Concat(this.merged.SelectMany(m => m.AllValues)); }
        }

        private sealed class MergedCollection : Collection<ResourceDictionary>
        {
            public MergedCollection(IList<ResourceDictionary> list)
                : base(list)
            {
            }
        }
    }

    public abstract class SetterBase : DependencyObject
    {
    }

    public sealed class Setter : SetterBase
    {
        public Setter()
        {
        }

        public Setter(DependencyProperty property, object value)
        {
            this.Property = property;
            this.Value = value;
        }

        public DependencyProperty Property { get; set; }

        public object Value { get; set; }

        /// <summary>
        /// The property name as XAML gave it, resolved against the style's target type.
        /// </summary>
        internal string PropertyName { get; set; }
    }

    public sealed class SetterBaseCollection : Collection<SetterBase>
    {
    }

    [ContentProperty("Setters")]
    public class Style : DependencyObject
    {
        private readonly SetterBaseCollection setters = new SetterBaseCollection();

        public Style()
        {
        }

        public Style(Type targetType)
        {
            this.TargetType = targetType;
        }

        public Type TargetType { get; set; }

        public SetterBaseCollection Setters
        {
            get { return this.setters; }
        }

        internal void ApplyTo(FrameworkElement element, bool theme)
        {
            foreach (var setter in this.setters.OfType<Setter>())
            {
                var property = setter.Property ?? XamlLoader.FindProperty(this.TargetType ?? element.GetType(), setter.PropertyName);
                if (property != null)
                {
                    element.SetStyleValue(property, XamlLoader.ConvertValue(setter.Value, property.PropertyType), theme);
                }
            }
        }
    }

    /// <summary>
    /// A template keeps its XAML unparsed until it is used.
    /// </summary>
    public abstract class FrameworkTemplate : DependencyObject
    {
        internal XElement Content { get; set; }

        internal XamlContext Context { get; set; }

        internal DependencyObject LoadContent(FrameworkElement templatedParent)
        {
            if (this.Content == null)
            {
                return null;
            }

            return XamlLoader.LoadTemplateContent(this, templatedParent);
        }
    }

    public class DataTemplate : FrameworkTemplate
    {
        public Type DataType { get; set; }

        public DependencyObject LoadContent()
        {
            return this.LoadContent(null);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplatePartAttribute : Attribute
    {
        public string Name { get; set; }

        public Type Type { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplateVisualStateAttribute : Attribute
    {
        public string Name { get; set; }

        public string GroupName { get; set; }
    }

    public sealed class PropertyPath : DependencyObject
    {
        /// <summary>
        /// The path parameters are ignored in this stub, so a path such as "(0)" keeps its
        /// placeholder text and later fails to resolve to a property; the platform substitutes the
        /// parameters for such placeholders.
        /// </summary>
        public PropertyPath(string path, params object[] pathParameters)
        {
            this.Path = path;
        }

        public PropertyPath(object parameter)
        {
            var property = parameter as DependencyProperty;
            this.Path = property != null ? property.Name : Convert.ToString(parameter, Globalization.CultureInfo.InvariantCulture);
        }

        public string Path { get; private set; }
    }

    [ContentProperty("Storyboard")]
    public sealed class VisualState : DependencyObject
    {
        public string Name { get; set; }

        public Storyboard Storyboard { get; set; }
    }

    public sealed class VisualStateChangedEventArgs : EventArgs
    {
        public VisualState OldState { get; internal set; }

        public VisualState NewState { get; internal set; }

        public Control Control { get; internal set; }
    }

    [ContentProperty("States")]
    public sealed class VisualStateGroup : DependencyObject
    {
        private readonly List<VisualState> states = new List<VisualState>();

        public string Name { get; set; }

        public IList States
        {
            get { return this.states; }
        }

        public VisualState CurrentState { get; internal set; }

        public event EventHandler<VisualStateChangedEventArgs> CurrentStateChanging;

        public event EventHandler<VisualStateChangedEventArgs> CurrentStateChanged;

        internal void RaiseChanging(VisualStateChangedEventArgs e)
        {
            if (this.CurrentStateChanging != null)
            {
                this.CurrentStateChanging(this, e);
            }
        }

        internal void RaiseChanged(VisualStateChangedEventArgs e)
        {
            if (this.CurrentStateChanged != null)
            {
                this.CurrentStateChanged(this, e);
            }
        }
    }

    public class VisualStateManager : DependencyObject
    {
        public static readonly DependencyProperty VisualStateGroupsProperty =
            DependencyProperty.RegisterAttached("VisualStateGroups", typeof(IList), typeof(VisualStateManager), new PropertyMetadata(null));

        public static IList GetVisualStateGroups(FrameworkElement obj)
        {
            var groups = (IList)obj.GetValue(VisualStateGroupsProperty);
            if (groups == null)
            {
                groups = new List<VisualStateGroup>();
                obj.SetValue(VisualStateGroupsProperty, groups);
            }

            return groups;
        }

        /// <summary>
        /// Looks for the state among the groups of the control's template root (or, for a user
        /// control, of its content) and of the control itself.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            foreach (var root in StateRoots(control))
            {
                foreach (VisualStateGroup group in GetVisualStateGroups(root))
                {
                    var state = group.States.OfType<VisualState>().FirstOrDefault(s => s.Name == stateName);
                    if (state == null)
                    {
                        continue;
                    }

                    return GoToState(control, root, group, state);
                }
            }

            return false;
        }

        private static IEnumerable<FrameworkElement> StateRoots(Control control)
        {
            if (control.TemplateRoot != null)
            {
                yield return control.TemplateRoot;
            }

            var userControl = control as UserControl;
            if (userControl != null && userControl.Content is FrameworkElement)
            {
                yield return (FrameworkElement)userControl.Content;
            }

            yield return control;
        }

        private static bool GoToState(Control control, FrameworkElement templateRoot, VisualStateGroup group, VisualState state)
        {
            var old = group.CurrentState;
            if (old == state)
            {
                return true;
            }

            var args = new VisualStateChangedEventArgs { OldState = old, NewState = state, Control = control };
            group.RaiseChanging(args);
            if (old != null && old.Storyboard != null)
            {
                old.Storyboard.Stop();
            }

            group.CurrentState = state;
            // The useTransitions argument is ignored in this stub: no VisualTransition runs, and
            // the new state's storyboard sets its end values before GoToState returns, where the
            // platform would animate between the two states.
            if (state.Storyboard != null)
            {
                state.Storyboard.Begin(templateRoot);
            }

            group.RaiseChanged(args);
            return true;
        }
    }
}
