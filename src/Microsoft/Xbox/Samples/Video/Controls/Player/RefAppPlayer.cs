using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Microsoft.SilverlightMediaFramework.Core;
using Microsoft.Web.Media.SmoothStreaming;
using Microsoft.SilverlightMediaFramework.Plugins.HLS;

namespace Microsoft.Xbox.Samples.Video.Controls.Player
{
    /// <summary>
    /// A player that centres the video picture inside its presenter once the media plugin has
    /// loaded.
    /// </summary>
    public class RefAppPlayer : SMFPlayer
    {
        /// <summary>
        /// Gets the active <see cref="HLSMediaPlugin"/>.
        /// </summary>
        public HLSMediaPlugin MediaPlugin
        {
            get
            {
                return this.ActiveMediaPlugin as HLSMediaPlugin;
            }
        }

        /// <summary>
        /// This method is called when the player's media plugin has been initialized.
        /// </summary>
        protected override void OnMediaPluginLoaded()
        {
            base.OnMediaPluginLoaded();

            // The presenter content depends on the plugin, so a plain MediaElement and a
            // SmoothStreamingMediaElement are handled separately; any other content is left as it
            // is.
            if (this.MediaPresenterElement != null && this.MediaPresenterElement.Content != null)
            {                
                if (this.MediaPresenterElement.Content is MediaElement)
                {
                    MediaElement mediaElement = this.MediaPresenterElement.Content as MediaElement;

                    // By default the "Stretch" method is set to "Uniform" (aspect ratio is preserved)
                    mediaElement.HorizontalAlignment = HorizontalAlignment.Center;
                    mediaElement.VerticalAlignment = VerticalAlignment.Center;
                }
                // And here the Smooth Streaming plugin
                else if (this.MediaPresenterElement.Content is SmoothStreamingMediaElement)
                {
                    SmoothStreamingMediaElement smfPlayer = this.MediaPresenterElement.Content as SmoothStreamingMediaElement;
                    
                    // The media element is wrapped in a Grid so we need to look inside it to get the actual media element
                    Grid dxGrid = VisualTreeHelper.GetChild(smfPlayer, 0) as Grid;
                    if (dxGrid != null)
                    {
                        MediaElement smfMediaElement = dxGrid.Children[0] as MediaElement;
                        if (smfMediaElement != null)
                        {
                            smfMediaElement.VerticalAlignment = VerticalAlignment.Center;
                            smfMediaElement.HorizontalAlignment = HorizontalAlignment.Center;
                        }
                    }
                }
            }
        }
    }
}
