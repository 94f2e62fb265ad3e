namespace Microsoft.Xbox.Samples.Video.Services.ParentalControl
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xbox.Samples.Video.Models;

    /// <summary>
    /// Helper service for checking XBOX LIVE parental control settings.
    /// </summary>
    public interface IParentalControlService
    {
        /// <summary>
        /// Gets or sets a value indicating whether parental controls are disabled for the entire Refapp.
        /// </summary>
        bool ParentalControlsDisabled { get; set; }

        /// <summary>
        /// Checks to see that the programModel content can be played by the current TV provider and can be played by the signed-in gamers.
        /// </summary>
        /// <param name="programModel">The media model to check.</param>
        /// <param name="callback">Callback with a value of true to play and false to not.</param>
        void CheckPlaybackContentAccessibility(ProgramModel programModel, Action<bool> callback);

        /// <summary>
        /// Checks the content access for the given model against the current user list.
        /// </summary>
        /// <param name="programModel">The model to check.</param>
        /// <returns>The content rating filter type</returns>
        ContentRatingFilterType CheckContentAccessibility(ProgramModel programModel);

        /// <summary>
        /// Returns a list without the restricted content.
        /// </summary>
        /// <param name="modelList">The list.</param>
        /// <returns>The filtered list.</returns>
        IEnumerable<MediaContentModel> FilterRestricted(IEnumerable<MediaContentModel> modelList);

        /// <summary>
        /// Returns a list without the restricted content.
        /// </summary>
        /// <param name="modelList">The list.</param>
        /// <returns>The filtered list.</returns>
        List<MediaContentModel> FilterRestricted(List<MediaContentModel> modelList);

        /// <summary>
        /// Returns a list without the restricted content.
        /// </summary>
        /// <typeparam name="T">The containing type for templated models.</typeparam>
        /// <param name="modelList">The list.</param>
        /// <returns>The filtered list.</returns>
        List<T> FilterRestricted<T>(List<T> modelList) where T : ProgramModel;

        /// <summary>
        /// Returns a list without the restricted content.
        /// </summary>
        /// <typeparam name="T">The containing type for templated models.</typeparam>
        /// <param name="modelList">The list.</param>
        /// <returns>The filtered list.</returns>
        IEnumerable<T> FilterRestricted<T>(IEnumerable<T> modelList) where T : ProgramModel;
    }
}
