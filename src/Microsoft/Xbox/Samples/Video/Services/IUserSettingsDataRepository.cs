namespace Microsoft.Xbox.Samples.Video.Services
{
    using System;

    /// <summary>
    /// Service for storing and retrieving User Settings.
    /// </summary>
    public interface IUserSettingsDataRepository
    {
        /// <summary>
        /// Gets or sets the chosen language for Closed Captioning.
        /// </summary>
        string ClosedCaptionLanguage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the application is enabled to send usage data.
        /// </summary>
        bool SendUsageData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user has been asked to consent on usage collection.
        /// </summary>
        bool PromptedUserForUsageData { get; set; }

        /// <summary>
        /// Event for any initialization of the class.
        /// </summary>
        event EventHandler<UserSettingsAvailableEventArgs> UserSettingsAvailable;

        /// <summary>
        /// Returns whether the parent controls notified presence sharing for the
        /// specified gamer tag.
        /// </summary>
        /// <param name="gamerTag">The gamer tag string.</param>
        /// <returns>A boolean indicating whether the specified gamer tag was notified about
        /// presence sharing.</returns>
        bool GetNotifiedPresenceSharingForGamer(string gamerTag);

        /// <summary>
        /// Sets the the specified gamer tag to notified presence sharing.
        /// </summary>
        /// <param name="gamerTag">The gamer tag string.</param>
        void SetNotifiedPresenceSharingForGamer(string gamerTag);
    }
}
