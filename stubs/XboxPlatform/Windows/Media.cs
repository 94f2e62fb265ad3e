// Stands in for the console's XAML runtime: the visual tree helper, brushes, transforms, images
// and storyboards. Nothing is drawn; a storyboard sets its end values at once.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Markup;

namespace System.Windows.Media
{
    public enum Stretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill
    }

    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            var element = reference as UIElement;
            return element == null ? 0 : element.VisualChildren.Count;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((UIElement)reference).VisualChildren[childIndex];
        }

        public static DependencyObject GetParent(DependencyObject reference)
        {
            var element = reference as UIElement;
            return element == null ? null : element.VisualParent;
        }

        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree)
        {
            return new UIElement[0];
        }
    }

    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", this.A, this.R, this.G, this.B);
        }
    }

    public static class Colors
    {
        public static Color Transparent
        {
            get { return Color.FromArgb(0, 255, 255, 255); }
        }

        public static Color White
        {
            get { return Color.FromArgb(255, 255, 255, 255); }
        }

        public static Color Black
        {
            get { return Color.FromArgb(255, 0, 0, 0); }
        }
    }

    public abstract class Brush : DependencyObject
    {
        public double Opacity { get; set; }
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            this.Color = color;
        }

        public Color Color { get; set; }
    }

    public sealed class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }

        public Stretch Stretch { get; set; }
    }

    public sealed class FontFamily
    {
        public FontFamily(string familyName)
        {
            this.Source = familyName;
        }

        public string Source { get; private set; }

        public override string ToString()
        {
            return this.Source;
        }
    }

    public abstract class ImageSource : DependencyObject
    {
    }

    public abstract class GeneralTransform : DependencyObject
    {
        public Point Transform(Point point)
        {
            Point result;
            this.TryTransform(point, out result);
            return result;
        }

        public virtual bool TryTransform(Point inPoint, out Point outPoint)
        {
            outPoint = inPoint;
            return true;
        }

        public Rect TransformBounds(Rect rect)
        {
            var topLeft = this.Transform(new Point(rect.X, rect.Y));
            return new Rect(topLeft.X, topLeft.Y, rect.Width, rect.Height);
        }
    }

    public abstract class Transform : GeneralTransform
    {
    }

    public sealed class TranslateTransform : Transform
    {
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(double), typeof(TranslateTransform), new PropertyMetadata(0.0));

        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(double), typeof(TranslateTransform), new PropertyMetadata(0.0));

        public double X
        {
            get { return (double)this.GetValue(XProperty); }
            set { this.SetValue(XProperty, value); }
        }

        public double Y
        {
            get { return (double)this.GetValue(YProperty); }
            set { this.SetValue(YProperty, value); }
        }

        public override bool TryTransform(Point inPoint, out Point outPoint)
        {
            outPoint = new Point(inPoint.X + this.X, inPoint.Y + this.Y);
            return true;
        }
    }

    public sealed class ScaleTransform : Transform
    {
        public double ScaleX { get; set; }

        public double ScaleY { get; set; }
    }

    public sealed class CompositeTransform : Transform
    {
        public double TranslateX { get; set; }

        public double TranslateY { get; set; }

        public double ScaleX { get; set; }

        public double ScaleY { get; set; }
    }

    public abstract class Projection : DependencyObject
    {
    }

    public sealed class PlaneProjection : Projection
    {
        public double RotationX { get; set; }

        public double RotationY { get; set; }

        public double GlobalOffsetZ { get; set; }
    }

    public abstract class Geometry : DependencyObject
    {
    }

    public sealed class RectangleGeometry : Geometry
    {
        public Rect Rect { get; set; }
    }

    /// <summary>
    /// Path markup is kept as text; nothing is drawn.
    /// </summary>
    public sealed class PathGeometry : Geometry
    {
        internal string Markup { get; set; }
    }

    public abstract class CacheMode : DependencyObject
    {
    }

    public sealed class BitmapCache : CacheMode
    {
    }
}

namespace System.Windows.Media.Imaging
{
    [Flags]
    public enum BitmapCreateOptions
    {
        None = 0,
        DelayCreation = 1,
        IgnoreImageCache = 2,
        IgnoreColorProfile = 4,
        BackgroundCreation = 8
    }

    public abstract class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }

        public int PixelHeight { get; protected set; }

        public void SetSource(Stream streamSource)
        {
        }
    }

    /// <summary>
    /// Keeps its source URI; images are not decoded.
    /// </summary>
    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            this.UriSource = uriSource;
        }

        public Uri UriSource { get; set; }

        public BitmapCreateOptions CreateOptions { get; set; }

        public event EventHandler<RoutedEventArgs> ImageOpened;

        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;

        public event EventHandler<DownloadProgressEventArgs> DownloadProgress;

        public override string ToString()
        {
            return this.UriSource == null ? string.Empty : this.UriSource.OriginalString;
        }
    }

    public sealed class DownloadProgressEventArgs : EventArgs
    {
        public int Progress { get; internal set; }
    }

    public sealed class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            this.PixelWidth = pixelWidth;
            this.PixelHeight = pixelHeight;
            this.Pixels = new int[pixelWidth * pixelHeight];
        }

        public WriteableBitmap(BitmapSource source)
            : this(source.PixelWidth, source.PixelHeight)
        {
        }

        /// <summary>
        /// A bitmap of the element's size; nothing is drawn, so its pixels stay blank.
        /// </summary>
        public WriteableBitmap(UIElement element, Transform transform)
            : this((int)((FrameworkElement)element).ActualWidth, (int)((FrameworkElement)element).ActualHeight)
        {
        }

        public int[] Pixels { get; private set; }

        public void Invalidate()
        {
        }
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }

        public TimeSpan? BeginTime { get; set; }

        public bool AutoReverse { get; set; }

        public event EventHandler Completed;

        internal void RaiseCompleted()
        {
            if (this.Completed != null)
            {
                this.Completed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The value the animation ends on; UnsetValue when it has none.
        /// </summary>
        internal virtual object EndValue
        {
            get { return DependencyProperty.UnsetValue; }
        }
    }

    public sealed class TimelineCollection : Collection<Timeline>
    {
    }

    [ContentProperty("Children")]
    public sealed class Storyboard : Timeline
    {
        public static readonly DependencyProperty TargetNameProperty =
            DependencyProperty.RegisterAttached("TargetName", typeof(string), typeof(Storyboard), new PropertyMetadata(null));

        public static readonly DependencyProperty TargetPropertyProperty =
            DependencyProperty.RegisterAttached("TargetProperty", typeof(PropertyPath), typeof(Storyboard), new PropertyMetadata(null));

        private readonly TimelineCollection children = new TimelineCollection();
        private readonly List<KeyValuePair<DependencyObject, DependencyProperty>> animated = new List<KeyValuePair<DependencyObject, DependencyProperty>>();
        private DependencyObject explicitTarget;

        public TimelineCollection Children
        {
            get { return this.children; }
        }

        /// <summary>
        /// The element whose name scope resolves TargetName; set when the storyboard is loaded.
        /// </summary>
        internal FrameworkElement Scope { get; set; }

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            var storyboard = timeline as Storyboard;
            if (storyboard != null)
            {
                storyboard.explicitTarget = target;
            }
            else
            {
                TargetObjects[timeline] = target;
            }
        }

        private static readonly Dictionary<Timeline, DependencyObject> TargetObjects = new Dictionary<Timeline, DependencyObject>();

        public static void SetTargetName(Timeline element, string name)
        {
            element.SetValue(TargetNameProperty, name);
        }

        public static string GetTargetName(Timeline element)
        {
            return (string)element.GetValue(TargetNameProperty);
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
            element.SetValue(TargetPropertyProperty, path);
        }

        public static PropertyPath GetTargetProperty(Timeline element)
        {
            return (PropertyPath)element.GetValue(TargetPropertyProperty);
        }

        public void Begin()
        {
            this.Begin(this.Scope);
        }

        /// <summary>
        /// Sets each animation's end value on its target at once, then completes.
        /// </summary>
        internal void Begin(FrameworkElement scope)
        {
            foreach (var child in this.children)
            {
                var target = this.ResolveTarget(child, scope);
                var path = GetTargetProperty(child) ?? GetTargetProperty(this);
                var value = child.EndValue;
                if (target == null || path == null || value == DependencyProperty.UnsetValue)
                {
                    continue;
                }

                var property = XamlLoader.FindProperty(target.GetType(), path.Path.Trim('(', ')'));
                if (property != null)
                {
                    target.SetAnimatedValue(property, XamlLoader.ConvertValue(value, property.PropertyType));
                    this.animated.Add(new KeyValuePair<DependencyObject, DependencyProperty>(target, property));
                }
            }

            Deployment.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var child in this.children)
                {
                    child.RaiseCompleted();
                }

                this.RaiseCompleted();
            }));
        }

        public void Stop()
        {
            foreach (var pair in this.animated)
            {
                pair.Key.ClearAnimatedValue(pair.Value);
            }

            this.animated.Clear();
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        public void SkipToFill()
        {
        }

        private DependencyObject ResolveTarget(Timeline child, FrameworkElement scope)
        {
            DependencyObject target;
            if (TargetObjects.TryGetValue(child, out target))
            {
                return target;
            }

            var name = GetTargetName(child) ?? GetTargetName(this);
            if (name == null)
            {
                return this.explicitTarget;
            }

            var root = scope ?? this.Scope;
            return root == null ? null : root.FindName(name) as DependencyObject;
        }
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? From { get; set; }

        public double? To { get; set; }

        public double? By { get; set; }

        public IEasingFunction EasingFunction { get; set; }

        internal override object EndValue
        {
            get { return this.To.HasValue ? (object)this.To.Value : DependencyProperty.UnsetValue; }
        }
    }

    public sealed class ColorAnimation : Timeline
    {
        public Color? To { get; set; }

        internal override object EndValue
        {
            get { return this.To.HasValue ? (object)this.To.Value : DependencyProperty.UnsetValue; }
        }
    }

    public abstract class ObjectKeyFrame : DependencyObject
    {
        public object Value { get; set; }

        public KeyTime KeyTime { get; set; }
    }

    public sealed class DiscreteObjectKeyFrame : ObjectKeyFrame
    {
    }

    public sealed class ObjectKeyFrameCollection : Collection<ObjectKeyFrame>
    {
    }

    [ContentProperty("KeyFrames")]
    public sealed class ObjectAnimationUsingKeyFrames : Timeline
    {
        private readonly ObjectKeyFrameCollection keyFrames = new ObjectKeyFrameCollection();

        public ObjectKeyFrameCollection KeyFrames
        {
            get { return this.keyFrames; }
        }

        internal override object EndValue
        {
            get { return this.keyFrames.Count == 0 ? DependencyProperty.UnsetValue : this.keyFrames.Last().Value; }
        }
    }

    public abstract class DoubleKeyFrame : DependencyObject
    {
        public double Value { get; set; }

        public KeyTime KeyTime { get; set; }
    }

    public sealed class EasingDoubleKeyFrame : DoubleKeyFrame
    {
        public IEasingFunction EasingFunction { get; set; }
    }

    public sealed class LinearDoubleKeyFrame : DoubleKeyFrame
    {
    }

    public sealed class DiscreteDoubleKeyFrame : DoubleKeyFrame
    {
    }

    public sealed class DoubleKeyFrameCollection : Collection<DoubleKeyFrame>
    {
    }

    [ContentProperty("KeyFrames")]
    public sealed class DoubleAnimationUsingKeyFrames : Timeline
    {
        private readonly DoubleKeyFrameCollection keyFrames = new DoubleKeyFrameCollection();

        public DoubleKeyFrameCollection KeyFrames
        {
            get { return this.keyFrames; }
        }

        internal override object EndValue
        {
            get { return this.keyFrames.Count == 0 ? DependencyProperty.UnsetValue : (object)this.keyFrames.Last().Value; }
        }
    }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }

        public static KeyTime FromTimeSpan(TimeSpan timeSpan)
        {
            return new KeyTime { TimeSpan = timeSpan };
        }
    }

    public interface IEasingFunction
    {
        double Ease(double normalizedTime);
    }

    public enum EasingMode
    {
        EaseOut,
        EaseIn,
        EaseInOut
    }

    public abstract class EasingFunctionBase : DependencyObject, IEasingFunction
    {
        public EasingMode EasingMode { get; set; }

        public double Ease(double normalizedTime)
        {
            return normalizedTime;
        }
    }

    public sealed class CubicEase : EasingFunctionBase
    {
    }

    public sealed class QuadraticEase : EasingFunctionBase
    {
    }

    public sealed class ExponentialEase : EasingFunctionBase
    {
        public double Exponent { get; set; }
    }

    public sealed class SineEase : EasingFunctionBase
    {
    }
}
