namespace Microsoft.Xbox.Samples.Video.Services.Presence
{
    using System.Collections.Generic;
    using Microsoft.Xbox.Samples.Video.Models;
    using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;

    /// <summary>
    /// What a video sharing confirmation carries: the media, the owner's player index and the
    /// signed-in gamers by player index.
    /// </summary>
    public class VideoSharingConfirmUserState
    {
        public MediaContentModel MediaContentModel { get; set; }

        public int CurrentGamerIndex { get; set; }

        public List<ISignedInGamer> Gamers { get; set; }
    }
}
