using Microsoft.Xbox.Samples.Video.Models;

// ReSharper disable once CheckNamespace
namespace TalvaNor.Services
{
    /// <summary>
    /// Per-gamer settings serialized as a unit into per-player storage.
    /// </summary>
    public class TwitchUserModel : CoreModel
    {
        /// <summary>
        /// Gets or sets the unique identifier that refers to the twitch user.
        /// </summary>
        public string GamerTag { get; set; }

        /// <summary>
        /// The captions language
        /// </summary>
        public string ClosedCaptionLanguage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether user has opted into sending usage data.
        /// </summary>
        public bool SendUsageData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether user was prompted of usage data upon first app start.
        /// </summary>
        public bool PromptedUserForUsageData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether we have notified the user that we are sharing his presence in the app.
        /// </summary>
        public bool NotifiedPresenceSharing { get; set; }

		/// <summary>
        /// Returns a non-null empty user model
        /// </summary>
        public static TwitchUserModel NewEmpty(string gamerTag)
        {
            return new TwitchUserModel()
            {
                GamerTag = gamerTag,
                ClosedCaptionLanguage = null,
                SendUsageData = false,
                PromptedUserForUsageData = false,
                NotifiedPresenceSharing = false
            };
        }
    }
}
