// Stands in for the console's XAML runtime: the application object, its host and deployment,
// startup/exit, init params and resources packed in the application's assemblies.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public sealed class StartupEventArgs : EventArgs
    {
        public StartupEventArgs(IDictionary<string, string> initParams)
        {
            this.InitParams = initParams;
        }

        public IDictionary<string, string> InitParams { get; private set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            this.ExceptionObject = ex;
            this.Handled = handled;
        }

        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public sealed class SilverlightHost
    {
        internal SilverlightHost()
        {
            // Source is always this fixed file URI, and InitParams stays empty until Start is
            // called. In Silverlight, Source is the URI of the package the plug-in loaded.
            this.Source = new Uri("file:///GAME/XboxApplication.xap");
            this.InitParams = new Dictionary<string, string>();
        }

        public Uri Source { get; internal set; }

        public IDictionary<string, string> InitParams { get; internal set; }
    }

    public class Application
    {
        private UIElement rootVisual;
        private ResourceDictionary resources = new ResourceDictionary();

        public Application()
        {
            Current = this;
            this.Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; private set; }

        public ResourceDictionary Resources
        {
            get { return this.resources; }
            set { this.resources = value; }
        }

        public UIElement RootVisual
        {
            get
            {
                return this.rootVisual;
            }

            set
            {
                // The root can be replaced any number of times here, and the old root leaves the
                // live tree first. Silverlight's RootVisual can be set only once.
                if (this.rootVisual != null)
                {
                    this.rootVisual.LeaveLive();
                }

                this.rootVisual = value;
                if (value != null)
                {
                    value.GoLive();
                }
            }
        }

        public event StartupEventHandler Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public event StartupEventHandler InitParamsChanged;

        /// <summary>
        /// Raised once the application has exited, for the shell that hosts it.
        /// </summary>
        public static event EventHandler ShutdownRequested;

        public bool IsRunning { get; private set; }

        /// <summary>
        /// Starts the application with the shell's launch parameters.
        /// </summary>
        public void Start(IDictionary<string, string> initParams)
        {
            this.Host.InitParams = initParams;
            this.IsRunning = true;
            if (this.Startup != null)
            {
                this.Startup(this, new StartupEventArgs(initParams));
            }
        }

        /// <summary>
        /// The shell hands the running application new launch parameters.
        /// </summary>
        public void ChangeInitParams(IDictionary<string, string> initParams)
        {
            this.Host.InitParams = initParams;
            if (this.InitParamsChanged != null)
            {
                this.InitParamsChanged(this, new StartupEventArgs(initParams));
            }
        }

        public void Shutdown()
        {
            if (!this.IsRunning)
            {
                return;
            }

            this.IsRunning = false;
            if (this.Exit != null)
            {
                this.Exit(this, EventArgs.Empty);
            }

            if (ShutdownRequested != null)
            {
                ShutdownRequested(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hands an exception that nothing caught to the application; false when unhandled.
        /// </summary>
        public bool ReportUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(exception, false);
            if (this.UnhandledException != null)
            {
                this.UnhandledException(this, args);
            }

            return args.Handled;
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.LoadComponent(component, resourceLocator);
        }

        /// <summary>
        /// Finds a resource packed in a loaded assembly whose path ends with the URI's path
        /// (/Assembly;component/path or a plain relative path), else a file beside the program.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            var path = ResourcePath(uriResource);
            var stream = OpenPackedResource(path);
            if (stream == null)
            {
                var file = Path.Combine(AppContext.BaseDirectory, path.Replace('/', Path.DirectorySeparatorChar));
                if (File.Exists(file))
                {
                    stream = File.OpenRead(file);
                }
            }

            return stream == null ? null : new StreamResourceInfo(stream, null);
        }

        internal static string ResourcePath(Uri uri)
        {
            // Everything up to ;component/ is dropped, including the assembly name.
            // OpenPackedResource may then return a matching path from any loaded assembly, unlike
            // Silverlight, which looks only in the named assembly. A path that no assembly holds
            // is also tried as a file under the program's base directory.
            var path = Uri.UnescapeDataString(uri.OriginalString);
            var component = path.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            if (component >= 0)
            {
                path = path.Substring(component + ";component/".Length);
            }

            var query = path.IndexOfAny(new[] { '?', '#' });
            if (query >= 0)
            {
                path = path.Substring(0, query);
            }

            return path.TrimStart('/');
        }

        /// <summary>
        /// Packed resources are named by their path with '/' separators; the match is by ending.
        /// </summary>
        internal static Stream OpenPackedResource(string path)
        {
            var wanted = "/" + path.Replace('\\', '/').TrimStart('/');
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                foreach (var name in assembly.GetManifestResourceNames())
                {
                    var normalized = "/" + name.Replace('\\', '/').TrimStart('/');
                    if (normalized.EndsWith(wanted, StringComparison.OrdinalIgnoreCase))
                    {
                        return assembly.GetManifestResourceStream(name);
                    }
                }
            }

            return null;
        }
    }

    public class Deployment : DependencyObject
    {
        private static readonly Deployment current = new Deployment();
        private readonly Dispatcher dispatcher = new Dispatcher();

        public static Deployment Current
        {
            get { return current; }
        }

        public new Dispatcher Dispatcher
        {
            get { return this.dispatcher; }
        }
    }
}

namespace System.Windows.Resources
{
    using System.IO;

    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            this.Stream = stream;
            this.ContentType = contentType;
        }

        public Stream Stream { get; private set; }

        public string ContentType { get; private set; }
    }
}
