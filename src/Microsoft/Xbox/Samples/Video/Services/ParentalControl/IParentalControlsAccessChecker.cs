namespace Microsoft.Xbox.Samples.Video.Services.ParentalControl
{
    using System;
    using Microsoft.Xna.Framework.GamerServices;

    /// <summary>
    /// Defines how to check a signed-in user's access based on a certain restriction.
    /// </summary>
    public interface IParentalControlsAccessChecker
    {
        /// <summary>
        /// Synchronously checks if the user can access some content.
        /// </summary>
        /// <param name="contentRating">The content rating of the content.</param>
        /// <returns>Whether or not the content can be accessed based on the rating and current signed in user.</returns>
        bool CanAccess(ContentRating contentRating);

        /// <summary>
        /// Asynchronously checks if the user can access some content.  A popup will be shown to select another user
        /// if access is not allowed
        /// </summary>
        /// <param name="accessType">The access type of the content.</param>
        /// <param name="contentRating">The content rating of the content.</param>
        /// <param name="callback">Whether or not the content can be accessed based on the rating and current signed in user.</param>
        void CanAccessAsync(ContentAccessType accessType, ContentRating contentRating, Action<bool> callback);
    }
}
