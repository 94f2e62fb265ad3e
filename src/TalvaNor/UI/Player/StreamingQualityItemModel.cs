/*
 * Wraps an HLS bitrate for display in the quality list. Name and VUIValue both come from
 * UserFriendlyName.
 */
using Microsoft.SilverlightMediaFramework.Plugins.HLS;
using Microsoft.Xbox.Samples.Video.Common.Resources;

namespace TalvaNor.UI.Player
{
    public class StreamingQualityItemModel
    {
        private HLSBitrate _hlsBitrate;

        public uint Bitrate
        {
            get
            {
                return _hlsBitrate.Bitrate;
            }
        }

        public StreamingQualityItemModel(HLSBitrate hlsBitrate)
        {
            _hlsBitrate = hlsBitrate;
        }

        public string Name
        {
            get
            {
                return UserFriendlyName(_hlsBitrate);
            }
        }

        public string VUIValue
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// A null bitrate gives the unknown label. The three listed Bitrate values map to their own
        /// localized strings, and any other value shows the bitrate entry's own Name unchanged.
        /// </summary>
        public static string UserFriendlyName(HLSBitrate hlsBitrate)
        {
            if (hlsBitrate == null)
            {
                return Localize.BitrateUnknown;
            }

            switch (hlsBitrate.Bitrate)
            {
                case 0:
                    return Localize.Bitrate0;

                case 106000:
                    return Localize.Bitrate106000;

                case 234000:
                    return Localize.Bitrate234000;

                default:
                    return hlsBitrate.Name;
            }
        }
    }
}
