// Stands in for the media framework's playlist, metadata, event and transport bar types
// (Microsoft.SilverlightMediaFramework.*) and the content license request: plain data, and a
// transport bar that shows its buttons. Nothing is decoded.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Microsoft.SilverlightMediaFramework.Core.Media;
using Microsoft.SilverlightMediaFramework.Plugins.Primitives;
using Microsoft.SilverlightMediaFramework.Utilities.Metadata;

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

    public class TimelineMarkerReachedInfo : EventArgs
    {
        public TimelineMediaMarker Marker { get; set; }
    }

    /// <summary>
    /// A button on the transport bar; StatusText is what the bar says while it has focus.
    /// </summary>
    public class TransportBarButton : Button
    {
        public string StatusText { get; set; }
    }

    /// <summary>
    /// The player's transport bar: its buttons are its children, and the overlay (the bar with the
    /// player's info) is shown or hidden as the player says.
    /// </summary>
    public class MediaTransport : Control
    {
        private readonly StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal };
        private bool isOverlayVisible;

        public MediaTransport()
        {
            this.TransportBarButtons = new ObservableCollection<TransportBarButton>();
            this.TransportBarButtons.CollectionChanged += this.OnTransportBarButtonsChanged;
            this.AddVisualChild(this.bar);
            this.IsTransportBarVisible = true;
        }

        public event EventHandler IsOverlayVisibleChanged;

        public ObservableCollection<TransportBarButton> TransportBarButtons { get; private set; }

        public bool IsTransportBarVisible { get; set; }

        public bool IsOverlayVisible
        {
            get
            {
                return this.isOverlayVisible;
            }

            set
            {
                if (this.isOverlayVisible == value)
                {
                    return;
                }

                this.isOverlayVisible = value;
                if (this.IsOverlayVisibleChanged != null)
                {
                    this.IsOverlayVisibleChanged(this, EventArgs.Empty);
                }
            }
        }

        public bool IsPlayCountUsageEnabled { get; set; }

        public bool IsInfoEnabled { get; set; }

        public bool IsInfoVisible { get; set; }

        public bool IsFastForwardEnabled { get; set; }

        public bool IsFastForwardVisible { get; set; }

        public bool IsRewindEnabled { get; set; }

        public bool IsRewindVisible { get; set; }

        public bool IsSkipBackEnabled { get; set; }

        public bool IsSkipBackVisible { get; set; }

        public bool IsSkipForwardEnabled { get; set; }

        public bool IsSkipForwardVisible { get; set; }

        public bool IsDisplayModeEnabled { get; set; }

        public bool IsDisplayModeVisible { get; set; }

        public bool IsScrubbingEnabled { get; set; }

        /// <summary>
        /// Turns the end position into the text shown at the end of the timeline.
        /// </summary>
        public IValueConverter EndPositionConverter { get; set; }

        private void OnTransportBarButtonsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.bar.Children.Clear();
            foreach (var button in this.TransportBarButtons)
            {
                this.bar.Children.Add(button);
            }
        }
    }
}

namespace Microsoft.SilverlightMediaFramework.Core.Media
{
    /// <summary>
    /// One entry of the player's playlist; the player follows a change of its source.
    /// </summary>
    public class PlaylistItem : INotifyPropertyChanged
    {
        private Uri mediaSource;

        public event PropertyChangedEventHandler PropertyChanged;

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

        public DeliveryMethods DeliveryMethod { get; set; }

        public string MediaType { get; set; }

        public string MediaAssetId { get; set; }

        public TimeSpan? StartPosition { get; set; }

        public LicenseAcquirer LicenseAcquirer { get; set; }

        public MetadataCollection CustomMetadata { get; set; }

        public Stretch VideoStretchMode { get; set; }

        public List<TimelineMediaMarker> TimelineMarkers { get; set; }
    }

    /// <summary>
    /// A point on the timeline that raises the player's marker event when playback reaches it.
    /// </summary>
    public class TimelineMediaMarker
    {
        public string Id { get; set; }

        public TimeSpan Begin { get; set; }

        public TimeSpan End { get; set; }

        public bool AllowSeek { get; set; }
    }

    /// <summary>
    /// A caption stream that the media offers.
    /// </summary>
    public class CaptionStream
    {
        public string Language { get; set; }
    }
}

namespace Microsoft.SilverlightMediaFramework.Plugins.Primitives
{
    public enum DeliveryMethods
    {
        AdaptiveStreaming
    }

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
}

namespace Microsoft.SilverlightMediaFramework.Plugins.Primitives.Advertising
{
    /// <summary>
    /// An ad that the player schedules.
    /// </summary>
    public interface IAdSource
    {
    }

    /// <summary>
    /// What the player does with the content when an ad fails.
    /// </summary>
    public enum FailurePolicyEnum
    {
        AbortContentPlay,
        ContinueContentPlay
    }
}

namespace Microsoft.SilverlightMediaFramework.Plugins.HLS
{
    /// <summary>
    /// One variant of an HLS stream: its bandwidth and its name.
    /// </summary>
    public class HLSBitrate
    {
        public uint Bitrate { get; set; }

        public string Name { get; set; }
    }
}

namespace Microsoft.SilverlightMediaFramework.Utilities.Metadata
{
    public class MetadataItem
    {
        public string Key { get; set; }

        public object Value { get; set; }
    }

    public class MetadataCollection : Collection<MetadataItem>
    {
    }
}

namespace System.Windows.Media
{
    /// <summary>
    /// Requests the content license for protected media; the custom data goes with the request.
    /// </summary>
    public class LicenseAcquirer
    {
        public string ChallengeCustomData { get; set; }
    }
}
