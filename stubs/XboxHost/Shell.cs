// Stands in for the console's shell: it loads the app's Application class, runs the UI thread's
// dispatcher, turns typed commands into controller, voice and profile events, and prints the
// screen as text.
using System;
using System.Collections.Generic;
using System.Diagnostics.Metrics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Xbox.Controls;
using Microsoft.Xbox.Input;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using XboxPlatform;

namespace XboxHost
{
    public sealed class Shell : IDisposable
    {
        private static readonly Dictionary<string, GamePadButton> Buttons = new Dictionary<string, GamePadButton>
        {
            { "a", GamePadButton.A }, { "b", GamePadButton.B }, { "x", GamePadButton.X }, { "y", GamePadButton.Y },
            { "up", GamePadButton.Up }, { "down", GamePadButton.Down }, { "left", GamePadButton.Left }, { "right", GamePadButton.Right },
            { "lb", GamePadButton.LeftShoulder }, { "rb", GamePadButton.RightShoulder },
            { "back", GamePadButton.Back }, { "start", GamePadButton.Start },
        };

        private readonly MeterListener requests = new MeterListener();
        private readonly List<string> errors = new List<string>();
        private long activeRequests;
        private Application application;

        public Shell()
        {
            this.InitParams = new Dictionary<string, string>();
            this.Gamers = new List<string>();
            this.requests.InstrumentPublished = (instrument, listener) =>
            {
                if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
                {
                    listener.EnableMeasurementEvents(instrument);
                }
            };
            this.requests.SetMeasurementEventCallback<long>((instrument, value, tags, state) => Interlocked.Add(ref this.activeRequests, value));
            this.requests.Start();
        }

        public IDictionary<string, string> InitParams { get; private set; }

        /// <summary>
        /// Profiles signed in at start: NAME[:offline][:child][:private].
        /// </summary>
        public IList<string> Gamers { get; private set; }

        /// <summary>
        /// The console's storage folder; a folder under the system's temporary folder by default.
        /// </summary>
        public string DataFolder { get; set; }

        /// <summary>
        /// True once the app has shut down.
        /// </summary>
        public bool Exited { get; private set; }

        /// <summary>
        /// Errors that escaped the app on the UI thread, as they were printed.
        /// </summary>
        public IList<string> Errors
        {
            get { return this.errors; }
        }

        /// <summary>
        /// Starts the app on the calling thread, which becomes its UI thread.
        /// </summary>
        public void Start()
        {
            var dispatcher = Deployment.Current.Dispatcher;
            dispatcher.AttachToCurrentThread();
            dispatcher.UnhandledException += (s, e) => this.OnError((Exception)e.ExceptionObject);
            ConsoleShell.Reset();
            if (this.DataFolder != null)
            {
                ConsoleShell.DataFolder = this.DataFolder;
            }

            foreach (var gamer in this.Gamers)
            {
                SignIn(gamer);
            }

            Application.ShutdownRequested += this.OnShutdown;
            var type = typeof(Microsoft.Xbox.Samples.Video.Common.Settings).Assembly.GetTypes()
                .Single(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract);
            dispatcher.BeginInvoke(new Action(() =>
            {
                this.application = (Application)Activator.CreateInstance(type);
                this.application.Start(this.InitParams);
                ConsoleShell.GameStarted();
            }));
            this.WaitIdle();
        }

        /// <summary>
        /// Runs one command and returns the screen after it (or "exit").
        /// </summary>
        public string Execute(string command)
        {
            var parts = command.Trim().Split(new[] { ' ' }, 2);
            var verb = parts[0].ToLowerInvariant();
            var argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            GamePadButton button;
            if (Buttons.TryGetValue(verb, out button))
            {
                this.OnUiThread(() => ConsoleInput.PressButton(button));
            }
            else
            {
                switch (verb)
                {
                    case "signin":
                        this.OnUiThread(() => SignIn(argument));
                        break;
                    case "signout":
                        this.OnUiThread(() => ConsoleShell.SignOut(argument));
                        break;
                    case "say":
                        ConsoleShell.Say(argument);
                        break;
                    case "kinect":
                        ConsoleShell.SetKinectConnected(argument == "connect");
                        break;
                    case "modality":
                        ConsoleShell.SetInputModality(argument == "kinect" ? Microsoft.Xbox.Input.InputModality.Kinect : Microsoft.Xbox.Input.InputModality.Controller);
                        break;
                    case "text":
                        this.OnUiThread(() => ConsoleInput.TypeText(argument));
                        break;
                    case "init":
                        var pair = argument.Split(new[] { '=' }, 2);
                        this.OnUiThread(() => this.application.ChangeInitParams(new Dictionary<string, string> { { pair[0], pair.Length > 1 ? pair[1] : string.Empty } }));
                        break;
                    case "wait":
                        this.Pump(TimeSpan.FromSeconds(double.Parse(argument, CultureInfo.InvariantCulture)));
                        break;
                    case "quit":
                        this.OnUiThread(() => this.application.Shutdown());
                        break;
                    case "screen":
                    case "":
                        break;
                    default:
                        return "unknown command: " + command;
                }
            }

            this.WaitIdle();
            return this.Exited ? "exit" : this.Screen();
        }

        /// <summary>
        /// Runs the dispatcher until nothing is queued, no request, thread-pool work or background
        /// thread of the app is pending and no new timer is about to fire; at most ten seconds.
        /// </summary>
        public void WaitIdle()
        {
            var dispatcher = Deployment.Current.Dispatcher;
            var deadline = DateTime.UtcNow.AddSeconds(10);
            DateTime? quietSince = null;
            while (DateTime.UtcNow < deadline && !this.Exited)
            {
                if (dispatcher.RunOne())
                {
                    quietSince = null;
                    continue;
                }

                var busy = Interlocked.Read(ref this.activeRequests) > 0
                    || ThreadPool.PendingWorkItemCount > 0
                    || ConsoleActivity.RunningBackgroundThreads > 0
                    || dispatcher.HasTimerDueWithin(TimeSpan.FromSeconds(2));
                if (busy)
                {
                    quietSince = null;
                }
                else if (quietSince == null)
                {
                    quietSince = DateTime.UtcNow;
                }
                else if (DateTime.UtcNow - quietSince.Value > TimeSpan.FromMilliseconds(100))
                {
                    return;
                }

                dispatcher.WaitForWork(TimeSpan.FromMilliseconds(10));
            }
        }

        /// <summary>
        /// Runs the dispatcher, timers included, for the given time.
        /// </summary>
        public void Pump(TimeSpan span)
        {
            var dispatcher = Deployment.Current.Dispatcher;
            var end = dispatcher.Now + span;
            while (dispatcher.Now < end && !this.Exited)
            {
                if (!dispatcher.RunOne())
                {
                    dispatcher.WaitForWork(end - dispatcher.Now);
                }
            }
        }

        /// <summary>
        /// The screen as lines: page, focus, visible texts, legend, profiles, dialog.
        /// </summary>
        public string Screen()
        {
            var lines = new List<string>();
            var root = Application.Current == null ? null : Application.Current.RootVisual;
            var frame = root as Frame;
            lines.Add("page: " + (frame != null && frame.CurrentSource != null ? frame.CurrentSource.OriginalString : root == null ? "(none)" : root.GetType().Name));
            var focused = FocusManager.GetFocusedElement() as FrameworkElement;
            if (focused != null)
            {
                var texts = new List<string>();
                var pivotItem = focused as PivotItem;
                if (pivotItem != null && pivotItem.Header != null)
                {
                    texts.Add(pivotItem.Header.ToString());
                }

                CollectTexts(focused, texts);
                lines.Add(string.Format(CultureInfo.InvariantCulture, "focus: {0} {1} \"{2}\"", focused.GetType().Name, focused.Name, texts.FirstOrDefault() ?? string.Empty));
            }

            if (root != null)
            {
                var texts = new List<string>();
                CollectTexts(root, texts);
                lines.AddRange(texts.Select(t => "text: " + t));
            }

            var legendOwner = (DependencyObject)focused ?? root;
            if (legendOwner != null)
            {
                var legend = new[]
                {
                    "A " + Legend.GetAButtonText(legendOwner), "B " + Legend.GetBButtonText(legendOwner),
                    "X " + Legend.GetXButtonText(legendOwner), "Y " + Legend.GetYButtonText(legendOwner)
                }.Where(l => l.Trim().Length > 1);
                lines.Add("legend: " + string.Join(" | ", legend));
            }

            var owner = OwnerGamertag();
            foreach (var profile in ConsoleShell.Profiles)
            {
                var presence = string.Join(", ", profile.Presence.Values.Where(v => !string.IsNullOrEmpty(v)));
                lines.Add(string.Format(
                    CultureInfo.InvariantCulture,
                    "profile: {0} {1}{2}{3}",
                    profile.Gamertag,
                    profile.IsLive ? "live" : "offline",
                    profile.Gamertag == owner ? " owner" : string.Empty,
                    presence.Length > 0 ? " presence: " + presence : string.Empty));
            }

            var dialog = ConsoleShell.OpenDialog;
            if (dialog != null)
            {
                var buttons = dialog.Buttons.Select((b, i) => i == dialog.Highlighted ? "[" + b + "]" : b);
                lines.Add(string.Format(CultureInfo.InvariantCulture, "dialog: {0} | {1} | {2}", dialog.Title, dialog.Text, string.Join(" ", buttons)));
            }

            return string.Join(Environment.NewLine, lines);
        }

        public void Dispose()
        {
            this.requests.Dispose();
            Application.ShutdownRequested -= this.OnShutdown;
        }

        /// <summary>
        /// Visible texts in tree order: text blocks, text boxes, and text shown as content.
        /// </summary>
        private static void CollectTexts(DependencyObject element, List<string> texts)
        {
            var uiElement = element as UIElement;
            if (uiElement != null && uiElement.Visibility != Visibility.Visible)
            {
                return;
            }

            var textBlock = element as TextBlock;
            var textBox = element as TextBox;
            var presenter = element as ContentPresenter;
            if (textBlock != null && textBlock.Text.Trim().Length > 0)
            {
                texts.Add(textBlock.Text.Trim());
            }
            else if (textBox != null)
            {
                texts.Add(textBox.Text);
            }
            else if (presenter != null && VisualTreeHelper.GetChildrenCount(presenter) == 0 && IsText(presenter.Content))
            {
                texts.Add(Convert.ToString(presenter.Content, CultureInfo.CurrentCulture).Trim());
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                CollectTexts(VisualTreeHelper.GetChild(element, i), texts);
            }
        }

        /// <summary>
        /// NAME[:offline][:child][:private]
        /// </summary>
        private static void SignIn(string spec)
        {
            var parts = spec.Split(':');
            ConsoleShell.SignIn(parts[0], !parts.Contains("offline"), parts.Contains("child"), parts.Contains("private"));
        }

        /// <summary>
        /// The profile the app takes as its owner, as the app's gamers provider says.
        /// </summary>
        private static string OwnerGamertag()
        {
            if (!IoC.IsRegistered(typeof(ISignedInGamersProvider)))
            {
                return null;
            }

            var owner = IoC.Get<ISignedInGamersProvider>().ApplicationOwnerUser;
            return owner == null ? null : owner.Gamertag;
        }

        private static bool IsText(object content)
        {
            return content != null && (content is string || content.GetType().IsPrimitive) && Convert.ToString(content, CultureInfo.CurrentCulture).Trim().Length > 0;
        }

        private void OnUiThread(Action action)
        {
            Deployment.Current.Dispatcher.BeginInvoke(action);
        }

        private void OnError(Exception exception)
        {
            var text = "error: " + exception;
            this.errors.Add(text);
            Console.Error.WriteLine(text);
        }

        private void OnShutdown(object sender, EventArgs e)
        {
            this.Exited = true;
        }
    }
}
