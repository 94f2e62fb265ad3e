// Stands in for the console's XAML runtime: data binding over DataContext, Source and
// ElementName, following INotifyPropertyChanged and dependency properties along the
// path, with converters and two-way write-back; and TemplateBinding from the templated parent.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;

namespace System.Windows.Data
{
    /// <summary>
    /// This stub has only OneWay and TwoWay, while the real BindingMode enumeration also offers
    /// OneTime.
    /// </summary>
    public enum BindingMode
    {
        OneWay = 1,
        TwoWay = 3
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class Binding
    {
        public Binding()
        {
            this.Mode = BindingMode.OneWay;
        }

        public Binding(string path)
            : this()
        {
            this.Path = new PropertyPath(path);
        }

        public PropertyPath Path { get; set; }

        public BindingMode Mode { get; set; }

        public IValueConverter Converter { get; set; }

        public object ConverterParameter { get; set; }

        public object Source { get; set; }

        public string ElementName { get; set; }
    }

    public static class BindingOperations
    {
        public static BindingExpressionBase SetBinding(DependencyObject target, DependencyProperty dp, Binding binding)
        {
            var expression = new BindingExpression(binding);
            target.SetExpression(dp, expression);
            return expression;
        }
    }

    public abstract class BindingExpressionBase
    {
        internal DependencyObject Target { get; private set; }

        internal DependencyProperty TargetProperty { get; private set; }

        internal virtual bool IsTwoWay
        {
            get { return false; }
        }

        internal void Attach(DependencyObject target, DependencyProperty dp)
        {
            this.Target = target;
            this.TargetProperty = dp;
            this.OnAttach();
        }

        internal void Detach()
        {
            this.OnDetach();
            this.Target = null;
        }

        internal abstract void OnAttach();

        internal abstract void OnDetach();

        /// <summary>
        /// The target's place in the tree changed: sources found through it are looked up again.
        /// </summary>
        internal virtual void OnInheritanceChanged()
        {
        }

        internal virtual void OnTargetChanged()
        {
        }

        internal void SetTarget(object value)
        {
            if (this.Target != null)
            {
                this.Target.SetValueFromExpression(this.TargetProperty, XamlLoader.ConvertValue(value, this.TargetProperty.PropertyType));
            }
        }
    }

    /// <summary>
    /// A TemplateBinding: one way from a property of the templated parent.
    /// </summary>
    public sealed class TemplateBindingExpression : BindingExpressionBase
    {
        private readonly DependencyProperty sourceProperty;
        private FrameworkElement source;

        public TemplateBindingExpression(DependencyProperty sourceProperty)
        {
            this.sourceProperty = sourceProperty;
        }

        internal override void OnAttach()
        {
            var element = this.Target as FrameworkElement;
            this.source = element == null ? null : element.TemplatedParent;
            if (this.source != null)
            {
                this.source.AddListener(this.sourceProperty, this.Update);
                this.Update();
            }
        }

        internal override void OnDetach()
        {
            if (this.source != null)
            {
                this.source.RemoveListener(this.sourceProperty, this.Update);
            }
        }

        private void Update()
        {
            this.SetTarget(this.source.GetValue(this.sourceProperty));
        }
    }

    public class BindingExpression : BindingExpressionBase
    {
        private readonly List<Action> unsubscribers = new List<Action>();
        private object leafObject;
        private string leafProperty;
        private bool updatingSource;

        internal BindingExpression(Binding binding)
        {
            this.ParentBinding = binding;
        }

        public Binding ParentBinding { get; private set; }

        internal override bool IsTwoWay
        {
            get { return this.ParentBinding.Mode == BindingMode.TwoWay; }
        }

        private bool UsesDataContext
        {
            get
            {
                var binding = this.ParentBinding;
                return binding.Source == null && binding.ElementName == null;
            }
        }

        internal override void OnAttach()
        {
            if (this.UsesDataContext && this.TargetProperty != FrameworkElement.DataContextProperty)
            {
                this.Target.AddListener(FrameworkElement.DataContextProperty, this.Refresh);
            }

            this.Refresh();
        }

        internal override void OnDetach()
        {
            this.Target.RemoveListener(FrameworkElement.DataContextProperty, this.Refresh);
            this.Unsubscribe();
        }

        /// <summary>
        /// A binding to an explicit source has nothing in the tree to look up again.
        /// </summary>
        internal override void OnInheritanceChanged()
        {
            if (this.ParentBinding.Source == null && (!this.UsesDataContext || this.TargetProperty == FrameworkElement.DataContextProperty))
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Writes the target's value back to the source property (two-way bindings).
        /// </summary>
        internal override void OnTargetChanged()
        {
            if (this.leafObject == null || this.leafProperty == null || this.updatingSource)
            {
                return;
            }

            var value = this.Target.GetValue(this.TargetProperty);
            var binding = this.ParentBinding;
            var property = XamlLoader.FindClrProperty(this.leafObject.GetType(), this.leafProperty);
            if (property == null || !property.CanWrite)
            {
                return;
            }

            if (binding.Converter != null)
            {
                value = binding.Converter.ConvertBack(value, property.PropertyType, binding.ConverterParameter, CultureInfo.CurrentCulture);
            }

            this.updatingSource = true;
            try
            {
                property.SetValue(this.leafObject, XamlLoader.ConvertValue(value, property.PropertyType), null);
            }
            finally
            {
                this.updatingSource = false;
            }
        }

        private object ResolveRoot(out bool found)
        {
            found = true;
            var binding = this.ParentBinding;
            var element = this.Target as FrameworkElement;
            if (binding.Source != null)
            {
                return binding.Source;
            }

            if (binding.ElementName != null)
            {
                var named = element == null ? null : element.FindName(binding.ElementName);
                found = named != null;
                return named;
            }

            if (element == null)
            {
                found = false;
                return null;
            }

            if (this.TargetProperty == FrameworkElement.DataContextProperty)
            {
                var parent = element.InheritanceParent;
                return parent == null ? null : parent.GetValue(FrameworkElement.DataContextProperty);
            }

            return element.DataContext;
        }

        private void Refresh()
        {
            if (this.Target == null || this.updatingSource)
            {
                return;
            }

            this.Unsubscribe();
            bool found;
            var current = this.ResolveRoot(out found);
            this.leafObject = null;
            this.leafProperty = null;
            var segments = PathSegments(this.ParentBinding.Path == null ? string.Empty : this.ParentBinding.Path.Path);
            for (var i = 0; i < segments.Count && found; i++)
            {
                if (current == null)
                {
                    found = false;
                    break;
                }

                this.Subscribe(current, segments[i]);
                if (i == segments.Count - 1)
                {
                    this.leafObject = current;
                    this.leafProperty = segments[i];
                }

                current = ReadSegment(current, segments[i], out found);
            }

            var binding = this.ParentBinding;
            if (!found)
            {
                this.SetTarget(this.TargetProperty.GetDefaultValue());
                return;
            }

            var value = current;
            if (binding.Converter != null)
            {
                value = binding.Converter.Convert(value, this.TargetProperty.PropertyType, binding.ConverterParameter, CultureInfo.CurrentCulture);
            }

            this.SetTarget(value);
        }

        private void Subscribe(object source, string segment)
        {
            var notifying = source as INotifyPropertyChanged;
            if (notifying != null)
            {
                PropertyChangedEventHandler handler = (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == segment || segment.StartsWith("[", StringComparison.Ordinal))
                    {
                        if (Deployment.Current.Dispatcher.CheckAccess())
                        {
                            this.Refresh();
                        }
                        else
                        {
                            Deployment.Current.Dispatcher.BeginInvoke(new Action(this.Refresh));
                        }
                    }
                };
                notifying.PropertyChanged += handler;
                this.unsubscribers.Add(() => notifying.PropertyChanged -= handler);
            }

            var dependencyObject = source as DependencyObject;
            if (dependencyObject != null && !segment.StartsWith("[", StringComparison.Ordinal))
            {
                var dp = FindPathProperty(dependencyObject.GetType(), segment);
                if (dp != null)
                {
                    Action refresh = this.Refresh;
                    dependencyObject.AddListener(dp, refresh);
                    this.unsubscribers.Add(() => dependencyObject.RemoveListener(dp, refresh));
                }
            }

            var collection = source as Collections.Specialized.INotifyCollectionChanged;
            if (collection != null && segment.StartsWith("[", StringComparison.Ordinal))
            {
                Collections.Specialized.NotifyCollectionChangedEventHandler handler = (s, e) => this.Refresh();
                collection.CollectionChanged += handler;
                this.unsubscribers.Add(() => collection.CollectionChanged -= handler);
            }
        }

        private void Unsubscribe()
        {
            foreach (var unsubscribe in this.unsubscribers)
            {
                unsubscribe();
            }

            this.unsubscribers.Clear();
        }

        private static DependencyProperty FindPathProperty(Type type, string segment)
        {
            var name = segment.Trim('(', ')');
            var dot = name.LastIndexOf('.');
            if (dot >= 0)
            {
                var owner = XamlLoader.FindTypeByShortName(name.Substring(0, dot));
                return owner == null ? null : DependencyProperty.Find(owner, name.Substring(dot + 1));
            }

            return DependencyProperty.Find(type, name);
        }

        /// <summary>
        /// Splits "A.B[2].(Grid.Row)" into "A", "B", "[2]", "(Grid.Row)".
        /// </summary>
        internal static List<string> PathSegments(string path)
        {
            var segments = new List<string>();
            var current = string.Empty;
            var depth = 0;
            foreach (var c in path.Trim())
            {
                if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    depth--;
                }

                if (depth == 0 && c == '.')
                {
                    if (current.Length > 0)
                    {
                        segments.Add(current);
                    }

                    current = string.Empty;
                }
                else if (depth == 0 && c == '[')
                {
                    if (current.Length > 0)
                    {
                        segments.Add(current);
                    }

                    current = "[";
                }
                else
                {
                    current += c;
                }
            }

            if (current.Length > 0)
            {
                segments.Add(current);
            }

            return segments;
        }

        private static object ReadSegment(object source, string segment, out bool found)
        {
            found = true;
            if (segment.StartsWith("[", StringComparison.Ordinal))
            {
                var key = segment.Trim('[', ']');
                int index;
                var list = source as IList;
                if (list != null && int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
                {
                    found = index >= 0 && index < list.Count;
                    return found ? list[index] : null;
                }

                var dictionary = source as IDictionary;
                if (dictionary != null)
                {
                    found = dictionary.Contains(key);
                    return found ? dictionary[key] : null;
                }

                var indexer = source.GetType().GetProperties().FirstOrDefault(p => p.GetIndexParameters().Length == 1);
                if (indexer != null)
                {
                    var parameterType = indexer.GetIndexParameters()[0].ParameterType;
                    return indexer.GetValue(source, new[] { XamlLoader.ConvertValue(key, parameterType) });
                }

                found = false;
                return null;
            }

            var dependencyObject = source as DependencyObject;
            if (segment.StartsWith("(", StringComparison.Ordinal) && dependencyObject != null)
            {
                var dp = FindPathProperty(source.GetType(), segment);
                found = dp != null;
                return found ? dependencyObject.GetValue(dp) : null;
            }

            var property = XamlLoader.FindClrProperty(source.GetType(), segment);
            if (property == null || property.GetIndexParameters().Length > 0)
            {
                found = false;
                return null;
            }

            return property.GetValue(source, null);
        }
    }
}
