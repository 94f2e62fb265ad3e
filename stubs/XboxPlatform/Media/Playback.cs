// Stands in for the media framework's timeline markers, metadata, ad and transport bar types
// (Microsoft.SilverlightMediaFramework.*) and the content license request: plain data, and a
// transport bar that shows its buttons.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.SilverlightMediaFramework.Core.Media;

namespace Microsoft.SilverlightMediaFramework.Core
{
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
