// Stands in for the console's XAML runtime: builds objects from the XAML packed in the
// application at run time (LoadComponent, templates, resource dictionaries, Themes/Generic.xaml),
// with plain value conversions and the Binding, StaticResource, TemplateBinding and x:Null
// markup extensions (a Binding given to a property of type Binding is its value).
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// What a piece of XAML needs when it is built later (a template): the object whose code
    /// handles its events and the resources it can see.
    /// </summary>
    internal sealed class XamlContext
    {
        public object Component { get; set; }

        public List<object> ResourceScopes { get; set; }
    }

    public static class XamlReader
    {
        public static object Load(string xaml)
        {
            // Malformed XML fails here with XmlException, and unknown types, properties or
            // resources fail with InvalidOperationException; the WPF and Silverlight readers
            // report such errors as XamlParseException.
            return XamlLoader.Build(XDocument.Parse(xaml).Root, new XamlContext { ResourceScopes = new List<object>() }, null, null);
        }
    }

    internal static class XamlLoader
    {
        internal const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        internal const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly string[] PresentationClrNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Shapes",
            "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows.Media.Imaging",
            "System.Windows.Documents", "System.Windows.Data", "System.Windows.Navigation", "System.Windows.Input"
        };

        private static readonly Dictionary<Assembly, ResourceDictionary> Themes = new Dictionary<Assembly, ResourceDictionary>();
        private static readonly Dictionary<string, Type> TypeCache = new Dictionary<string, Type>();

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var root = LoadXaml(resourceLocator);
            var context = new XamlContext { Component = component, ResourceScopes = new List<object>() };
            var element = component as FrameworkElement;
            if (element != null)
            {
                element.EnsureNameScope();
            }

            new Builder(context, element, null).Fill(component, root);
        }

        public static void LoadResourceDictionary(ResourceDictionary dictionary, Uri source)
        {
            var root = LoadXaml(source);
            var context = new XamlContext { ResourceScopes = new List<object>() };
            new Builder(context, null, null).Fill(dictionary, root);
        }

        internal static object Build(XElement root, XamlContext context, FrameworkElement nameScope, FrameworkElement templatedParent)
        {
            return new Builder(context, nameScope, templatedParent).Create(root);
        }

        /// <summary>
        /// Builds a template's content: a new name scope on its root, the control as templated
        /// parent.
        /// </summary>
        internal static DependencyObject LoadTemplateContent(FrameworkTemplate template, FrameworkElement templatedParent)
        {
            var scope = new FrameworkElement();
            scope.EnsureNameScope();
            var builder = new Builder(template.Context, scope, templatedParent);
            var result = builder.Create(template.Content) as DependencyObject;
            var root = result as FrameworkElement;
            if (root != null)
            {
                foreach (var name in builder.Names)
                {
                    root.RegisterName(name.Key, name.Value);
                }

                root.TemplatedParent = root.TemplatedParent ?? templatedParent;
            }

            return result;
        }

        internal static Style FindThemeStyle(Type type)
        {
            ResourceDictionary theme;
            lock (Themes)
            {
                if (!Themes.TryGetValue(type.Assembly, out theme))
                {
                    Themes[type.Assembly] = theme = new ResourceDictionary();
                    var name = type.Assembly.GetManifestResourceNames().FirstOrDefault(n => n.Replace('\\', '/').EndsWith("Themes/Generic.xaml", StringComparison.OrdinalIgnoreCase));
                    if (name != null)
                    {
                        using (var stream = type.Assembly.GetManifestResourceStream(name))
                        {
                            var context = new XamlContext { ResourceScopes = new List<object>() };
                            new Builder(context, null, null).Fill(theme, XDocument.Load(stream).Root);
                        }
                    }
                }
            }

            object style;
            return theme.TryGetValue(type, out style) ? style as Style : null;
        }

        /// <summary>
        /// The class whose XAML lies at the path (the end of a packed XAML resource's name).
        /// </summary>
        internal static Type FindClassForXaml(string path)
        {
            using (var stream = Application.OpenPackedResource(path.TrimStart('/')))
            {
                if (stream == null)
                {
                    return null;
                }

                var root = XDocument.Load(stream).Root;
                var className = (string)root.Attribute(XName.Get("Class", XamlNamespace));
                return className == null ? null : FindType(className);
            }
        }

        private static XElement LoadXaml(Uri uri)
        {
            var path = Application.ResourcePath(uri);
            using (var stream = Application.OpenPackedResource(path))
            {
                if (stream == null)
                {
                    throw new IOException("XAML resource not found: " + uri);
                }

                return XDocument.Load(stream).Root;
            }
        }

        internal static Type FindType(string fullName)
        {
            lock (TypeCache)
            {
                Type type;
                if (TypeCache.TryGetValue(fullName, out type))
                {
                    return type;
                }

                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                {
                    type = assembly.GetType(fullName, false);
                    if (type != null)
                    {
                        break;
                    }
                }

                if (type != null)
                {
                    TypeCache[fullName] = type;
                }

                return type;
            }
        }

        internal static Type FindTypeByShortName(string name)
        {
            foreach (var ns in PresentationClrNamespaces)
            {
                var type = FindType(ns + "." + name);
                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }

        internal static Type ResolveType(XNamespace ns, string localName)
        {
            var uri = ns.NamespaceName;
            // Elements with no namespace count as presentation types in this stub, whereas
            // Silverlight's XamlReader.Load requires the root to declare the default presentation
            // namespace.
            if (uri == PresentationNamespace || uri.Length == 0)
            {
                return FindTypeByShortName(localName);
            }

            if (uri.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                var clrNamespace = uri.Substring("clr-namespace:".Length).Split(';')[0];
                return FindType(clrNamespace + "." + localName);
            }

            if (uri == XamlNamespace)
            {
                switch (localName)
                {
                    case "String":
                        return typeof(string);
                    case "Int32":
                        return typeof(int);
                    case "Double":
                        return typeof(double);
                    case "Boolean":
                        return typeof(bool);
                }
            }

            return null;
        }

        internal static PropertyInfo FindClrProperty(Type type, string name)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var property = current.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && (property.GetGetMethod(true) == null || !property.GetGetMethod(true).IsPrivate || current == type))
                {
                    return property;
                }
            }

            return null;
        }

        internal static DependencyProperty FindProperty(Type type, string name)
        {
            if (name == null)
            {
                return null;
            }

            var dot = name.LastIndexOf('.');
            if (dot >= 0)
            {
                var owner = FindTypeByShortName(name.Substring(0, dot)) ?? FindType(name.Substring(0, dot));
                return owner == null ? null : DependencyProperty.Find(owner, name.Substring(dot + 1));
            }

            return DependencyProperty.Find(type, name);
        }

        /// <summary>
        /// Plain conversions from XAML text and between bound values and property types.
        /// </summary>
        internal static object ConvertValue(object value, Type type)
        {
            if (type == null || type == typeof(object))
            {
                return value;
            }

            if (value == null)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                return ConvertValue(value, underlying);
            }

            var valueConverter = TypeDescriptor.GetConverter(value);
            if (!(value is string) && valueConverter != null && valueConverter.GetType() != typeof(TypeConverter) && valueConverter.CanConvertTo(type))
            {
                return valueConverter.ConvertTo(null, CultureInfo.CurrentCulture, value, type);
            }

            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }

            var text = value as string;
            if (text == null)
            {
                if (value is Uri && typeof(ImageSource).IsAssignableFrom(type))
                {
                    return new BitmapImage((Uri)value);
                }

                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum)
                {
                    return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }

                if (type.IsEnum && value is IConvertible)
                {
                    return Enum.ToObject(type, value);
                }

                return value;
            }

            return ConvertText(text.Trim(), type);
        }

        private static object ConvertText(string text, Type type)
        {
            var invariant = CultureInfo.InvariantCulture;
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }

            if (type == typeof(double))
            {
                return text == "Auto" || text == "NaN" ? double.NaN : double.Parse(text, invariant);
            }

            if (type == typeof(Uri))
            {
                return new Uri(text, UriKind.RelativeOrAbsolute);
            }

            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse(text, invariant);
            }

            if (type == typeof(KeyTime))
            {
                return KeyTime.FromTimeSpan(TimeSpan.Parse(text, invariant));
            }

            if (type == typeof(GridLength))
            {
                if (text == "Auto")
                {
                    return GridLength.Auto;
                }

                if (text.EndsWith("*", StringComparison.Ordinal))
                {
                    var factor = text.TrimEnd('*');
                    return new GridLength(factor.Length == 0 ? 1 : double.Parse(factor, invariant), GridUnitType.Star);
                }

                return new GridLength(double.Parse(text, invariant));
            }

            if (typeof(ImageSource).IsAssignableFrom(type))
            {
                return new BitmapImage(new Uri(text, UriKind.RelativeOrAbsolute));
            }

            if (type == typeof(PropertyPath))
            {
                return new PropertyPath(text);
            }

            if (typeof(Geometry).IsAssignableFrom(type))
            {
                return new PathGeometry { Markup = text };
            }

            if (type == typeof(Type))
            {
                return FindTypeByShortName(text) ?? FindType(text);
            }

            var converter = TypeDescriptor.GetConverter(type);
            if (converter != null && converter.CanConvertFrom(typeof(string)))
            {
                return converter.ConvertFromInvariantString(text);
            }

            return Convert.ChangeType(text, type, invariant);
        }

        /// <summary>
        /// Builds objects from XAML elements within one name scope.
        /// </summary>
        private sealed class Builder
        {
            private readonly XamlContext context;
            private readonly FrameworkElement nameScope;
            private readonly FrameworkElement templatedParent;
            private readonly List<object> scopes;

            public Builder(XamlContext context, FrameworkElement nameScope, FrameworkElement templatedParent)
            {
                this.context = context;
                this.nameScope = nameScope;
                this.templatedParent = templatedParent;
                this.scopes = new List<object>(context.ResourceScopes ?? new List<object>());
                this.Names = new Dictionary<string, object>();
            }

            public Dictionary<string, object> Names { get; private set; }

            public object Create(XElement element)
            {
                var type = ResolveType(element.Name.Namespace, element.Name.LocalName);
                if (type == null)
                {
                    throw new InvalidOperationException("Unknown XAML type: " + element.Name);
                }

                object instance;
                if (type == typeof(string))
                {
                    return element.Value;
                }

                if (type.IsValueType && !element.HasElements)
                {
                    return ConvertValue(element.Value, type);
                }

                instance = Activator.CreateInstance(type, true);
                var frameworkElement = instance as FrameworkElement;
                if (frameworkElement != null && this.templatedParent != null)
                {
                    frameworkElement.TemplatedParent = this.templatedParent;
                }

                this.Fill(instance, element);
                var presenter = instance as ContentPresenter;
                if (presenter != null)
                {
                    presenter.BindToTemplatedParent();
                }

                return instance;
            }

            /// <summary>
            /// Sets the attributes and children of the element on an existing object.
            /// </summary>
            public void Fill(object instance, XElement element)
            {
                var template = instance as FrameworkTemplate;
                if (template != null)
                {
                    this.FillTemplate(template, element);
                    return;
                }

                this.scopes.Add(instance);
                try
                {
                    var style = instance as Style;
                    var targetType = element.Attribute("TargetType");
                    if (style != null && targetType != null)
                    {
                        style.TargetType = this.ResolveTypeName(element, targetType.Value);
                    }

                    foreach (var attribute in element.Attributes())
                    {
                        this.ApplyAttribute(instance, element, attribute);
                    }

                    var contentChildren = new List<XNode>();
                    foreach (var node in element.Nodes())
                    {
                        var child = node as XElement;
                        if (child != null && child.Name.LocalName.Contains("."))
                        {
                            this.ApplyPropertyElement(instance, element, child);
                        }
                        else if (child != null || (node is XText && ((XText)node).Value.Trim().Length > 0))
                        {
                            contentChildren.Add(node);
                        }
                    }

                    if (contentChildren.Count > 0)
                    {
                        this.ApplyContent(instance, contentChildren);
                    }
                }
                finally
                {
                    this.scopes.RemoveAt(this.scopes.Count - 1);
                }
            }

            private void FillTemplate(FrameworkTemplate template, XElement element)
            {
                var controlTemplate = template as ControlTemplate;
                var targetType = element.Attribute("TargetType");
                if (controlTemplate != null && targetType != null)
                {
                    controlTemplate.TargetType = this.ResolveTypeName(element, targetType.Value);
                }

                var content = element.Elements().FirstOrDefault(e => !e.Name.LocalName.Contains("."));
                if (content != null)
                {
                    // The template's XML keeps the namespaces that were in scope.
                    var copy = new XElement(content);
                    foreach (var ns in content.AncestorsAndSelf().SelectMany(a => a.Attributes()).Where(a => a.IsNamespaceDeclaration))
                    {
                        if (copy.Attribute(ns.Name) == null)
                        {
                            copy.SetAttributeValue(ns.Name, ns.Value);
                        }
                    }

                    template.Content = copy;
                }

                template.Context = new XamlContext { Component = this.context.Component, ResourceScopes = new List<object>(this.scopes) };
            }

            private Type ResolveTypeName(XElement element, string name)
            {
                var colon = name.IndexOf(':');
                var ns = colon < 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(name.Substring(0, colon));
                return ResolveType(ns, colon < 0 ? name : name.Substring(colon + 1));
            }

            private void ApplyAttribute(object instance, XElement element, XAttribute attribute)
            {
                if (attribute.IsNamespaceDeclaration)
                {
                    return;
                }

                var ns = attribute.Name.Namespace;
                var name = attribute.Name.LocalName;
                if (ns == XamlNamespace)
                {
                    if (name == "Name")
                    {
                        this.SetName(instance, attribute.Value);
                    }

                    return;
                }

                // Attributes in any other namespace, such as designer ones, are dropped silently
                // here; the WPF and Silverlight parsers drop only namespaces listed in
                // mc:Ignorable and reject the rest.
                if (ns != XNamespace.None && ns.NamespaceName != PresentationNamespace && !ns.NamespaceName.StartsWith("clr-namespace:", StringComparison.Ordinal))
                {
                    return;
                }

                if (name == "TargetType" && (instance is Style || instance is ControlTemplate))
                {
                    return;
                }

                if (instance is Setter && name == "Property")
                {
                    var setter = (Setter)instance;
                    setter.PropertyName = attribute.Value;
                    return;
                }

                if (name == "Name" && instance is FrameworkElement)
                {
                    this.SetName(instance, attribute.Value);
                    return;
                }

                this.SetMember(instance, element, name, attribute.Value, ns == XNamespace.None ? null : ns);
            }

            private void SetName(object instance, string name)
            {
                var element = instance as FrameworkElement;
                if (element != null)
                {
                    element.Name = name;
                }

                var state = instance as VisualState;
                if (state != null)
                {
                    state.Name = name;
                }

                var group = instance as VisualStateGroup;
                if (group != null)
                {
                    group.Name = name;
                }

                this.Names[name] = instance;
                if (this.nameScope != null)
                {
                    this.nameScope.RegisterName(name, instance);
                }
            }

            /// <summary>
            /// Sets a property, an attached property (Owner.Property) or hooks an event.
            /// </summary>
            private void SetMember(object instance, XElement element, string name, object value, XNamespace ownerNamespace)
            {
                var dot = name.IndexOf('.');
                if (dot > 0)
                {
                    var owner = ResolveType(ownerNamespace ?? element.GetDefaultNamespace(), name.Substring(0, dot));
                    var attached = owner == null ? null : DependencyProperty.Find(owner, name.Substring(dot + 1));
                    if (attached == null)
                    {
                        throw new InvalidOperationException("Unknown attached property " + name);
                    }

                    this.SetDependencyValue((DependencyObject)instance, attached, value, element);
                    return;
                }

                var type = instance.GetType();
                var eventInfo = type.GetEvent(name);
                if (eventInfo != null && value is string && this.context.Component != null)
                {
                    var handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this.context.Component, (string)value, false, true);
                    eventInfo.AddEventHandler(instance, handler);
                    return;
                }

                if (instance is Setter && name == "Value")
                {
                    ((Setter)instance).Value = this.Evaluate(value, null, element, instance);
                    return;
                }

                var dependencyObject = instance as DependencyObject;
                var dp = dependencyObject == null ? null : DependencyProperty.Find(type, name);
                var clr = FindClrProperty(type, name);
                if (dp != null && (clr == null || clr.GetSetMethod() == null || value is string && IsMarkupExtension((string)value)))
                {
                    this.SetDependencyValue(dependencyObject, dp, value, element);
                    return;
                }

                if (clr == null)
                {
                    throw new InvalidOperationException("Unknown property " + type.Name + "." + name);
                }

                var evaluated = this.Evaluate(value, clr.PropertyType, element, instance);
                if (evaluated is Binding && dp != null)
                {
                    BindingOperations.SetBinding(dependencyObject, dp, (Binding)evaluated);
                    return;
                }

                clr.SetValue(instance, ConvertValue(evaluated, clr.PropertyType), null);
            }

            private void SetDependencyValue(DependencyObject target, DependencyProperty dp, object value, XElement element)
            {
                var evaluated = this.Evaluate(value, dp.PropertyType, element, target);
                var binding = evaluated as Binding;
                if (binding != null && dp.PropertyType != typeof(Binding))
                {
                    BindingOperations.SetBinding(target, dp, binding);
                    return;
                }

                var expression = evaluated as BindingExpressionBase;
                if (expression != null)
                {
                    target.SetExpression(dp, expression);
                    return;
                }

                target.SetValue(dp, ConvertValue(evaluated, dp.PropertyType));
            }

            private static bool IsMarkupExtension(string text)
            {
                return text.StartsWith("{", StringComparison.Ordinal) && !text.StartsWith("{}", StringComparison.Ordinal);
            }

            /// <summary>
            /// Markup extensions become their values; other text is kept for conversion.
            /// </summary>
            private object Evaluate(object value, Type targetType, XElement element, object target)
            {
                var text = value as string;
                if (text == null)
                {
                    return value;
                }

                if (text.StartsWith("{}", StringComparison.Ordinal))
                {
                    return text.Substring(2);
                }

                if (!IsMarkupExtension(text))
                {
                    return targetType == null ? text : ConvertValue(text, targetType);
                }

                return this.EvaluateExtension(text, element, target);
            }

            private object EvaluateExtension(string text, XElement element, object target)
            {
                var inner = text.Trim().Substring(1, text.Trim().Length - 2).Trim();
                var space = inner.IndexOfAny(new[] { ' ', ',' });
                var extension = space < 0 ? inner : inner.Substring(0, space);
                var arguments = SplitArguments(space < 0 ? string.Empty : inner.Substring(space + 1));
                // Only these five markup extensions are known in this stub, and any other one
                // throws; Silverlight's parser also understands RelativeSource.
                switch (extension)
                {
                    case "x:Null":
                        return null;
                    case "StaticResource":
                        return this.FindResource(arguments[0].Value);
                    case "TemplateBinding":
                        return this.TemplateBinding(arguments[0].Value);
                    case "x:Type":
                        return this.ResolveTypeName(element, arguments[0].Value);
                    case "Binding":
                        return this.CreateBinding(arguments, element);
                    default:
                        throw new InvalidOperationException("Unknown markup extension " + extension);
                }
            }

            private BindingExpressionBase TemplateBinding(string propertyName)
            {
                var ownerType = this.templatedParent == null ? typeof(Control) : this.templatedParent.GetType();
                var dp = FindProperty(ownerType, propertyName);
                if (dp == null)
                {
                    throw new InvalidOperationException("Unknown TemplateBinding property " + propertyName);
                }

                return new TemplateBindingExpression(dp);
            }

            private Binding CreateBinding(List<KeyValuePair<string, string>> arguments, XElement element)
            {
                var binding = new Binding();
                foreach (var argument in arguments)
                {
                    var value = argument.Value;
                    // Keys other than these six are ignored without error in this stub; the real
                    // parsers also set Binding properties such as RelativeSource, FallbackValue
                    // and StringFormat, and reject names that Binding does not have.
                    switch (argument.Key)
                    {
                        case null:
                        case "Path":
                            binding.Path = new PropertyPath(value);
                            break;
                        case "Mode":
                            binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), value);
                            break;
                        case "Converter":
                            binding.Converter = (IValueConverter)this.Evaluate(value, null, element, binding);
                            break;
                        case "ConverterParameter":
                            binding.ConverterParameter = this.Evaluate(value, null, element, binding);
                            break;
                        case "Source":
                            binding.Source = this.Evaluate(value, null, element, binding);
                            break;
                        case "ElementName":
                            binding.ElementName = value;
                            break;
                    }
                }

                return binding;
            }

            /// <summary>
            /// "A, Key=B, Key={C D}" into (null, A), (Key, B), (Key, {C D}).
            /// </summary>
            private static List<KeyValuePair<string, string>> SplitArguments(string text)
            {
                var result = new List<KeyValuePair<string, string>>();
                var depth = 0;
                var quoted = false;
                var current = string.Empty;
                Action flush = () =>
                {
                    var part = current.Trim();
                    current = string.Empty;
                    if (part.Length == 0)
                    {
                        return;
                    }

                    var equals = part.IndexOf('=');
                    var brace = part.IndexOf('{');
                    if (equals > 0 && (brace < 0 || equals < brace))
                    {
                        result.Add(new KeyValuePair<string, string>(part.Substring(0, equals).Trim(), Unquote(part.Substring(equals + 1).Trim())));
                    }
                    else
                    {
                        result.Add(new KeyValuePair<string, string>(null, Unquote(part)));
                    }
                };

                foreach (var c in text)
                {
                    if (c == '\'')
                    {
                        quoted = !quoted;
                    }
                    else if (c == '{' && !quoted)
                    {
                        depth++;
                    }
                    else if (c == '}' && !quoted)
                    {
                        depth--;
                    }

                    if (c == ',' && depth == 0 && !quoted)
                    {
                        flush();
                    }
                    else
                    {
                        current += c;
                    }
                }

                flush();
                return result;
            }

            private static string Unquote(string text)
            {
                return text.Length >= 2 && text[0] == '\'' && text[text.Length - 1] == '\'' ? text.Substring(1, text.Length - 2) : text;
            }

            /// <summary>
            /// Looks through the resources of the objects being built, from the innermost, then
            /// the application's.
            /// </summary>
            private object FindResource(string key)
            {
                for (var i = this.scopes.Count - 1; i >= 0; i--)
                {
                    object value;
                    var dictionary = this.scopes[i] as ResourceDictionary ?? (this.scopes[i] is FrameworkElement ? ((FrameworkElement)this.scopes[i]).Resources : null);
                    if (dictionary != null && dictionary.TryGetValue(key, out value))
                    {
                        return value;
                    }
                }

                for (DependencyObject element = this.templatedParent; element is FrameworkElement; element = ((FrameworkElement)element).Parent)
                {
                    object value;
                    if (((FrameworkElement)element).Resources.TryGetValue(key, out value))
                    {
                        return value;
                    }
                }

                if (Application.Current != null && Application.Current.Resources.Contains(key))
                {
                    return Application.Current.Resources[key];
                }

                throw new InvalidOperationException("Resource not found: " + key);
            }

            private void ApplyPropertyElement(object instance, XElement element, XElement propertyElement)
            {
                var parts = propertyElement.Name.LocalName.Split('.');
                var ownerType = ResolveType(propertyElement.Name.Namespace, parts[0]);
                var propertyName = parts[1];
                var children = propertyElement.Elements().ToList();
                var type = instance.GetType();

                if (ownerType != null && !ownerType.IsAssignableFrom(type))
                {
                    // An attached property given as an element (VisualStateManager.VisualStateGroups).
                    var getter = ownerType.GetMethod("Get" + propertyName, BindingFlags.Public | BindingFlags.Static);
                    var attachedValue = getter == null ? null : getter.Invoke(null, new[] { instance });
                    var list = attachedValue as IList;
                    if (list != null)
                    {
                        foreach (var child in children)
                        {
                            list.Add(this.Create(child));
                        }

                        return;
                    }

                    var dp = DependencyProperty.Find(ownerType, propertyName);
                    this.SetDependencyValue((DependencyObject)instance, dp, children.Count == 0 ? (object)propertyElement.Value : this.Create(children[0]), element);
                    return;
                }

                if (instance is Setter && propertyName == "Value")
                {
                    ((Setter)instance).Value = this.Create(children[0]);
                    return;
                }

                var clr = FindClrProperty(type, propertyName);
                if (clr == null)
                {
                    throw new InvalidOperationException("Unknown property element " + propertyElement.Name);
                }

                var current = clr.GetGetMethod(true) == null ? null : clr.GetValue(instance, null);
                if (current is ResourceDictionary && (children.Count != 1 || !(ResolveType(children[0].Name.Namespace, children[0].Name.LocalName) == typeof(ResourceDictionary))))
                {
                    this.AddResources((ResourceDictionary)current, children);
                    return;
                }

                if (current is IList && !(current is Array) && clr.PropertyType != typeof(object) && (children.Count != 1 || !clr.PropertyType.IsAssignableFrom(ResolveType(children[0].Name.Namespace, children[0].Name.LocalName) ?? typeof(void))))
                {
                    foreach (var child in children)
                    {
                        ((IList)current).Add(this.Create(child));
                    }

                    return;
                }

                var value = children.Count == 0 ? (object)propertyElement.Value : this.Create(children[0]);
                this.SetMember(instance, element, propertyName, value, null);
            }

            private void AddResources(ResourceDictionary dictionary, IEnumerable<XElement> children)
            {
                foreach (var child in children)
                {
                    var created = this.Create(child);
                    var merged = created as ResourceDictionary;
                    var keyAttribute = child.Attribute(XName.Get("Key", XamlNamespace));
                    object key = keyAttribute == null ? null : keyAttribute.Value;
                    if (key == null)
                    {
                        var style = created as Style;
                        var template = created as ControlTemplate;
                        var dataTemplate = created as DataTemplate;
                        key = style != null ? style.TargetType : template != null ? template.TargetType : dataTemplate != null ? (object)dataTemplate.DataType : null;
                    }

                    if (key == null && merged != null)
                    {
                        dictionary.MergedDictionaries.Add(merged);
                        continue;
                    }

                    dictionary[key ?? child.Name.LocalName] = created;
                }
            }

            private void ApplyContent(object instance, List<XNode> nodes)
            {
                var dictionary = instance as ResourceDictionary;
                if (dictionary != null)
                {
                    this.AddResources(dictionary, nodes.OfType<XElement>());
                    return;
                }

                var type = instance.GetType();
                var attribute = type.GetCustomAttributes(typeof(ContentPropertyAttribute), true).OfType<ContentPropertyAttribute>().FirstOrDefault();
                var list = instance as IList;
                if (attribute == null && list != null)
                {
                    foreach (var node in nodes.OfType<XElement>())
                    {
                        list.Add(this.Create(node));
                    }

                    return;
                }

                if (attribute == null)
                {
                    var textValue = nodes.OfType<XText>().FirstOrDefault();
                    if (instance is Setter || textValue == null)
                    {
                        throw new InvalidOperationException(type.Name + " has no content property");
                    }

                    return;
                }

                var property = FindClrProperty(type, attribute.Name);
                var current = property.GetValue(instance, null);
                if (current is IList && property.PropertyType != typeof(object) && !(current is string))
                {
                    foreach (var node in nodes)
                    {
                        var childElement = node as XElement;
                        var child = childElement != null ? this.Create(childElement) : (object)new Documents.Run { Text = ((XText)node).Value.Trim() };
                        ((IList)current).Add(child);
                    }

                    return;
                }

                var first = nodes[0];
                object value = first is XElement ? this.Create((XElement)first) : (object)((XText)first).Value.Trim();
                this.SetMember(instance, null, attribute.Name, value, null);
            }
        }
    }
}
