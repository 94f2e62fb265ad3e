namespace Microsoft.Xbox.Samples.Video.Services.SocialNetwork
{
    using System;
    using Microsoft.Xbox.Samples.Video.Models;

    /// <summary>
    /// Defines the contract for providing the service functionality for posting to Social Networks.
    /// </summary>
    public interface ISocialNetworkPostInvoker
    {
        /// <summary>
        /// Posts media content to Facebook.
        /// </summary>
        /// <param name="model">The media content object.</param>
        /// <param name="eventArgs">The event args.</param>
        void PostToFacebook(MediaContentModel model, EventArgs eventArgs);

        /// <summary>
        /// Determines if all the current signed-in gamers have access to social networks.
        /// </summary>
        /// <returns>True if at least one gamer has access to social networks, false otherwise.</returns>
        bool AllowSocialNetworkAccess();
    }
}
