// Stands in for the media framework's player and its HLS plugin: the player opens the first item
// of its playlist; the plugin fetches the HLS master playlist at the item's URI, lists its variants
// as the available bitrates (after "Auto", bitrate 0), fetches the media playlist of the variant
// chosen and reports it playing. Setting SelectedBitrate switches the variant. Nothing is decoded;
// a failed fetch raises MediaFailed. XBOXAPP_SERVICE_BASE points the fetches at this machine.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Microsoft.SilverlightMediaFramework.Core.Media;
using Microsoft.SilverlightMediaFramework.Plugins.HLS;
using Microsoft.SilverlightMediaFramework.Plugins.Primitives;
using Microsoft.SilverlightMediaFramework.Plugins.Primitives.Advertising;
using Microsoft.SilverlightMediaFramework.Utilities.Metadata;
using Microsoft.Xbox.Controls;

namespace Microsoft.SilverlightMediaFramework.Plugins.Primitives
{
    public enum MediaPluginState
    {
        Closed,
        Opening,
        Buffering,
        Playing,
        Paused,
        Stopped,
        Ended
    }

    public enum DeliveryMethods
    {
        NotSpecified,
        ProgressiveDownload,
        Streaming,
        AdaptiveStreaming
    }

    public interface IMediaPlugin
    {
        FrameworkElement VisualElement { get; }
    }
}

namespace Microsoft.SilverlightMediaFramework.Core.Media
{
    public class PlaylistItem : INotifyPropertyChanged
    {
        private Uri mediaSource;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This stub never reads DeliveryMethod or MediaType and sends every item to its one HLS
        /// plugin, whereas the framework chooses among its plugins by the delivery methods and
        /// media types they support.
        /// </summary>
        public DeliveryMethods DeliveryMethod { get; set; }

        public string MediaType { get; set; }

        public string MediaAssetId { get; set; }

        /// <summary>
        /// Where playback starts; null starts at the beginning (a live stream plays live).
        /// </summary>
        public TimeSpan? StartPosition { get; set; }

        /// <summary>
        /// LicenseAcquirer and VideoStretchMode are kept but never used in this stub; the framework
        /// applies them to the media element that plays the item.
        /// </summary>
        public System.Windows.Media.LicenseAcquirer LicenseAcquirer { get; set; }

        /// <summary>
        /// Data for the ad scheduler, which schedules nothing here.
        /// </summary>
        public MetadataCollection CustomMetadata { get; set; }

        public System.Windows.Media.Stretch VideoStretchMode { get; set; }

        public List<TimelineMediaMarker> TimelineMarkers { get; set; }

        /// <summary>
        /// A new source makes the player open the item again.
        /// </summary>
        public Uri MediaSource
        {
            get
            {
                return this.mediaSource;
            }

            set
            {
                this.mediaSource = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("MediaSource"));
                }
            }
        }
    }
}

namespace Microsoft.SilverlightMediaFramework.Core
{
    public class CustomEventArgs<T> : EventArgs
    {
        public CustomEventArgs(T value)
        {
            this.Value = value;
        }

        public T Value { get; private set; }
    }

    public class SMFPlayer : Control, IDisposable
    {
        public static readonly DependencyProperty PlaylistProperty =
            DependencyProperty.Register("Playlist", typeof(ObservableCollection<PlaylistItem>), typeof(SMFPlayer), new PropertyMetadata(null, OnPlaylistChanged));

        private readonly List<VuiCommand> vuiCommands = new List<VuiCommand>();
        private PlaylistItem currentItem;

        public SMFPlayer()
        {
            this.MediaPresenterElement = new ContentControl { IsTabStop = false };
            this.AddVisualChild(this.MediaPresenterElement);
            this.MediaTransport = new MediaTransport();
            this.AddVisualChild(this.MediaTransport);
            this.GlobalConfigMetadata = new Dictionary<string, string>();
            this.TimelineMarkers = new List<TimelineMediaMarker>();
            this.AvailableCaptionStreams = new List<CaptionStream>();
        }

        /// <summary>
        /// The player does not retry a failed item on its own.
        /// </summary>
        public enum RetryStateEnum
        {
            NoRetry
        }

        public event EventHandler Back;

        /// <summary>
        /// This stub never raises TimelineChanged, TimelineMarkerReached, AdSucceeded, AdFailed or
        /// MediaEnded. The framework raises them as the timeline changes, as a marker is passed, as
        /// an ad succeeds or fails and as the media ends.
        /// </summary>
        public event EventHandler TimelineChanged;

        public event EventHandler<TimelineMarkerReachedInfo> TimelineMarkerReached;

        public event EventHandler<CustomEventArgs<IAdSource>> AdSucceeded;

        public event EventHandler<CustomEventArgs<IAdSource>> AdFailed;

        public event EventHandler MediaOpened;

        public event EventHandler MediaEnded;

        public event EventHandler<CustomEventArgs<Exception>> MediaFailed;

        public event EventHandler<CustomEventArgs<MediaPluginState>> PlayStateChanged;

        public event EventHandler<CustomEventArgs<long>> PlaybackBitrateChanged;

        public ObservableCollection<PlaylistItem> Playlist
        {
            get { return (ObservableCollection<PlaylistItem>)this.GetValue(PlaylistProperty); }
            set { this.SetValue(PlaylistProperty, value); }
        }

        public IMediaPlugin ActiveMediaPlugin { get; private set; }

        public ContentControl MediaPresenterElement { get; private set; }

        public MediaPluginState PlayState { get; private set; }

        public long PlaybackBitrate { get; private set; }

        /// <summary>
        /// A live stream has no timeline to move along, so the position stays at its start.
        /// </summary>
        public TimeSpan PlaybackPosition { get; private set; }

        public RetryStateEnum RetryState { get; private set; }

        public MediaTransport MediaTransport { get; private set; }

        /// <summary>
        /// The markers of the item playing.
        /// </summary>
        public List<TimelineMediaMarker> TimelineMarkers { get; private set; }

        /// <summary>
        /// Caption streams of the media; an HLS stream here carries none.
        /// </summary>
        public List<CaptionStream> AvailableCaptionStreams { get; private set; }

        public CaptionStream SelectedCaptionStream { get; set; }

        public bool IsScrubbing { get; private set; }

        /// <summary>
        /// The ad scheduler's settings; with ads off it schedules none, so no ad ever plays.
        /// </summary>
        public Dictionary<string, string> GlobalConfigMetadata { get; private set; }

        /// <summary>
        /// The ad timeouts and AdFailurePolicy are stored and never read in this stub, and
        /// IsAdvertising stays false.
        /// </summary>
        public TimeSpan? AdInitTimeout { get; set; }

        public TimeSpan? AdStartTimeout { get; set; }

        public TimeSpan? AdStopTimeout { get; set; }

        public FailurePolicyEnum AdFailurePolicy { get; set; }

        public bool IsAdvertising { get; private set; }

        /// <summary>
        /// Adds the player's voice commands, "Pause" and "Play", to the voice bar.
        /// </summary>
        public void AddDefaultVuiBarCommands()
        {
            this.RemoveDefaultVuiBarCommands();
            this.vuiCommands.Add(this.VuiCommand("Pause", MediaPluginState.Playing, MediaPluginState.Paused));
            this.vuiCommands.Add(this.VuiCommand("Play", MediaPluginState.Paused, MediaPluginState.Playing));
            foreach (var command in this.vuiCommands)
            {
                VuiBar.Current.PrimaryCommands.Add(command);
            }
        }

        public void RemoveDefaultVuiBarCommands()
        {
            foreach (var command in this.vuiCommands)
            {
                VuiBar.Current.PrimaryCommands.Remove(command);
            }

            this.vuiCommands.Clear();
        }

        /// <summary>
        /// B on the player (or on its transport bar) asks the page to leave it.
        /// </summary>
        protected override void OnGamePadButtonDown(GamePadButtonEventArgs e)
        {
            base.OnGamePadButtonDown(e);
            if (e.Button == GamePadButton.B && this.Back != null)
            {
                e.Handled = true;
                this.Back(this, EventArgs.Empty);
            }
        }

        private VuiCommand VuiCommand(string phrase, MediaPluginState from, MediaPluginState to)
        {
            var command = new VuiCommand { SemanticValue = phrase, DisplayText = phrase };
            command.Executed += (s, e) =>
            {
                if (this.PlayState == from)
                {
                    this.SetPlayState(to);
                }
            };
            return command;
        }

        /// <summary>
        /// Unlike the framework, which stops the active plugin's playback, this stub only sets the
        /// state to Stopped and leaves the plugin and its media element as they are.
        /// </summary>
        public void Stop()
        {
            if (this.PlayState != MediaPluginState.Closed)
            {
                this.SetPlayState(MediaPluginState.Stopped);
            }
        }

        public void Dispose()
        {
            this.Stop();
            this.Open(null);
            this.ActiveMediaPlugin = null;
            this.MediaPresenterElement.Content = null;
        }

        protected virtual void OnMediaPluginLoaded()
        {
        }

        internal void OnVariantPlaying(long bitrate, bool opened)
        {
            this.PlaybackBitrate = bitrate;
            if (opened && this.MediaOpened != null)
            {
                this.MediaOpened(this, EventArgs.Empty);
            }

            // Once the media opens, the transport bar's first button takes the focus.
            var button = opened ? this.MediaTransport.TransportBarButtons.FirstOrDefault() : null;
            if (button != null)
            {
                button.Focus();
            }

            this.SetPlayState(MediaPluginState.Playing);
            if (this.PlaybackBitrateChanged != null)
            {
                this.PlaybackBitrateChanged(this, new CustomEventArgs<long>(bitrate));
            }
        }

        internal void OnFailed(Exception exception)
        {
            this.SetPlayState(MediaPluginState.Closed);
            if (this.MediaFailed != null)
            {
                this.MediaFailed(this, new CustomEventArgs<Exception>(exception));
            }
        }

        private void SetPlayState(MediaPluginState state)
        {
            if (this.PlayState == state)
            {
                return;
            }

            this.PlayState = state;
            if (this.PlayStateChanged != null)
            {
                this.PlayStateChanged(this, new CustomEventArgs<MediaPluginState>(state));
            }
        }

        /// <summary>
        /// Opens the item (the plugin is made on first use); a null item or source closes.
        /// </summary>
        private void Open(PlaylistItem item)
        {
            if (this.currentItem != null)
            {
                this.currentItem.PropertyChanged -= this.OnCurrentItemChanged;
            }

            this.currentItem = item;
            this.TimelineMarkers = item == null || item.TimelineMarkers == null ? new List<TimelineMediaMarker>() : new List<TimelineMediaMarker>(item.TimelineMarkers);
            if (item != null)
            {
                item.PropertyChanged += this.OnCurrentItemChanged;
            }

            if (item == null || item.MediaSource == null)
            {
                this.SetPlayState(MediaPluginState.Closed);
                return;
            }

            var plugin = this.ActiveMediaPlugin as HLSMediaPlugin;
            if (plugin == null)
            {
                plugin = new HLSMediaPlugin(this);
                this.ActiveMediaPlugin = plugin;
                this.MediaPresenterElement.Content = plugin.VisualElement;
                this.OnMediaPluginLoaded();
            }

            this.SetPlayState(MediaPluginState.Opening);
            // The plugin gets only the source, so the item's StartPosition is not applied here,
            // whereas the framework starts the item at that position.
            plugin.Open(item.MediaSource);
        }

        private void OnCurrentItemChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Open((PlaylistItem)sender);
        }

        private void OnPlaylistCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var first = this.Playlist == null ? null : this.Playlist.FirstOrDefault();
            if (first != this.currentItem)
            {
                this.Open(first);
            }
        }

        private static void OnPlaylistChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var player = (SMFPlayer)d;
            var old = e.OldValue as ObservableCollection<PlaylistItem>;
            if (old != null)
            {
                old.CollectionChanged -= player.OnPlaylistCollectionChanged;
            }

            var playlist = e.NewValue as ObservableCollection<PlaylistItem>;
            if (playlist != null)
            {
                playlist.CollectionChanged += player.OnPlaylistCollectionChanged;
            }

            player.Open(playlist == null ? null : playlist.FirstOrDefault());
        }
    }
}

namespace Microsoft.SilverlightMediaFramework.Plugins.HLS
{
    using Microsoft.SilverlightMediaFramework.Core;

    public class HLSBitrate
    {
        public HLSBitrate(uint bitrate, string name, Uri uri)
        {
            this.Bitrate = bitrate;
            this.Name = name;
            this.Uri = uri;
        }

        public uint Bitrate { get; private set; }

        public string Name { get; private set; }

        internal Uri Uri { get; private set; }
    }

    public class HLSMediaPlugin : IMediaPlugin
    {
        private readonly SMFPlayer player;
        private readonly MediaElement mediaElement = new MediaElement();
        private uint selectedBitrate;
        private int opening;

        internal HLSMediaPlugin(SMFPlayer player)
        {
            this.player = player;
            this.AvailableBitrates = new List<HLSBitrate>();
        }

        public FrameworkElement VisualElement
        {
            get { return this.mediaElement; }
        }

        public List<HLSBitrate> AvailableBitrates { get; private set; }

        /// <summary>
        /// The chosen variant's bitrate; 0 lets the plugin choose (the first variant listed).
        /// </summary>
        public uint SelectedBitrate
        {
            get
            {
                return this.selectedBitrate;
            }

            set
            {
                this.selectedBitrate = value;
                if (this.AvailableBitrates.Count > 1)
                {
                    this.PlayVariant(this.opening, false);
                }
            }
        }

        /// <summary>
        /// Fetches the master playlist and lists its variants; a newer open makes an older one's
        /// answer moot.
        /// </summary>
        internal void Open(Uri source)
        {
            var attempt = ++this.opening;
            this.mediaElement.Source = source;
            Fetch(source, text =>
            {
                if (attempt != this.opening)
                {
                    return;
                }

                this.AvailableBitrates = ParseVariants(source, text);
                this.PlayVariant(attempt, true);
            }, this.Fail(attempt));
        }

        private void PlayVariant(int attempt, bool opened)
        {
            var variant = this.AvailableBitrates.Skip(1).FirstOrDefault(b => b.Bitrate == this.selectedBitrate) ?? this.AvailableBitrates[1];
            Fetch(variant.Uri, text =>
            {
                if (attempt != this.opening)
                {
                    return;
                }

                if (!text.StartsWith("#EXTM3U", StringComparison.Ordinal))
                {
                    throw new InvalidDataException("Not an HLS playlist: " + variant.Uri);
                }

                this.player.OnVariantPlaying(variant.Bitrate, opened);
            }, this.Fail(attempt));
        }

        private Action<Exception> Fail(int attempt)
        {
            return exception =>
            {
                if (attempt == this.opening)
                {
                    this.player.OnFailed(exception);
                }
            };
        }

        /// <summary>
        /// "Auto" first, then each #EXT-X-STREAM-INF with the URI on the line after it.
        /// </summary>
        private static List<HLSBitrate> ParseVariants(Uri master, string text)
        {
            var lines = text.Split('\n').Select(l => l.Trim()).ToList();
            if (lines.Count == 0 || lines[0] != "#EXTM3U")
            {
                throw new InvalidDataException("Not an HLS playlist: " + master);
            }

            var bitrates = new List<HLSBitrate> { new HLSBitrate(0, "Auto", master) };
            for (var i = 0; i < lines.Count - 1; i++)
            {
                if (!lines[i].StartsWith("#EXT-X-STREAM-INF:", StringComparison.Ordinal))
                {
                    continue;
                }

                var bandwidth = lines[i].Split(':', ',').FirstOrDefault(a => a.StartsWith("BANDWIDTH=", StringComparison.Ordinal));
                var bitrate = bandwidth == null ? 0 : uint.Parse(bandwidth.Substring("BANDWIDTH=".Length), CultureInfo.InvariantCulture);
                bitrates.Add(new HLSBitrate(bitrate, (bitrate / 1000).ToString(CultureInfo.InvariantCulture) + " kbps", new Uri(master, lines[i + 1])));
            }

            if (bitrates.Count == 1)
            {
                throw new InvalidDataException("No variants in " + master);
            }

            return bitrates;
        }

        /// <summary>
        /// Fetches the URI off the UI thread and answers on it. Like the app's requests, it goes to
        /// the scheme and host that XBOXAPP_SERVICE_BASE names when that is set.
        /// </summary>
        private static void Fetch(Uri uri, Action<string> done, Action<Exception> failed)
        {
            var dispatcher = Deployment.Current.Dispatcher;
            Action<Exception> fail = exception => dispatcher.BeginInvoke(new Action(() => failed(exception)));
            try
            {
                var serviceBase = Environment.GetEnvironmentVariable("XBOXAPP_SERVICE_BASE");
                if (!string.IsNullOrEmpty(serviceBase) && uri.IsAbsoluteUri)
                {
                    var target = new Uri(serviceBase);
                    uri = new UriBuilder(uri) { Scheme = target.Scheme, Host = target.Host, Port = target.Port }.Uri;
                }

                var request = WebRequest.Create(uri);
                request.BeginGetResponse(ar =>
                {
                    try
                    {
                        string text;
                        using (var response = request.EndGetResponse(ar))
                        using (var reader = new StreamReader(response.GetResponseStream()))
                        {
                            text = reader.ReadToEnd();
                        }

                        dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                done(text);
                            }
                            catch (Exception exception)
                            {
                                failed(exception);
                            }
                        }));
                    }
                    catch (Exception exception)
                    {
                        fail(exception);
                    }
                }, null);
            }
            catch (Exception exception)
            {
                fail(exception);
            }
        }
    }
}
