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
    }

    public abstract class Brush : DependencyObject
    {
    }

    public abstract class ImageSource : DependencyObject
    {
    }

    public abstract class Transform : DependencyObject
    {
    }

    public abstract class Geometry : DependencyObject
    {
    }

    /// <summary>
    /// Path markup is kept as text; nothing is drawn.
    /// </summary>
    public sealed class PathGeometry : Geometry
    {
        internal string Markup { get; set; }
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

        /// <summary>
        /// The stream is ignored in this stub and PixelWidth and PixelHeight keep their values,
        /// unlike the platform's BitmapSource, which decodes the stream into the bitmap.
        /// </summary>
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

        /// <summary>
        /// Nothing in this stub raises ImageOpened or ImageFailed, since no image is ever loaded;
        /// the platform's BitmapImage raises one of them once loading succeeds or fails.
        /// </summary>
        public event EventHandler<RoutedEventArgs> ImageOpened;

        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;

        public override string ToString()
        {
            return this.UriSource == null ? string.Empty : this.UriSource.OriginalString;
        }
    }

    public sealed class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            this.PixelWidth = pixelWidth;
            this.PixelHeight = pixelHeight;
            this.Pixels = new int[pixelWidth * pixelHeight];
        }

        /// <summary>
        /// Only the size is taken from the source, so Pixels stays all zero here, unlike the
        /// platform's WriteableBitmap, which copies the source's pixels.
        /// </summary>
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
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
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
                // A child whose target, property path or end value can't be found is skipped
                // quietly here, while the platform's Storyboard throws when a TargetName can't be
                // resolved.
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

        /// <summary>
        /// Empty in this stub, where end values are already set when Begin returns; the platform's
        /// Pause freezes a running storyboard's clock.
        /// </summary>
        public void Pause()
        {
        }

        /// <summary>
        /// Empty in this stub; the platform's Resume restarts a paused storyboard's clock.
        /// </summary>
        public void Resume()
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
            // The end value is the last frame in collection order, and KeyTime is ignored; the
            // platform orders key frames by their KeyTime.
            get { return this.keyFrames.Count == 0 ? DependencyProperty.UnsetValue : this.keyFrames.Last().Value; }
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
}
