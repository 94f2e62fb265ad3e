namespace Microsoft.Xbox.Samples.Video.Services.ParentalControl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
    using Microsoft.Xbox.Samples.Video.Models;
    using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
    using Microsoft.Xna.Framework.GamerServices;

    public class ParentalControlService : IParentalControlService, IAppService
    {
        #region Services

        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        [Inject]
        public IParentalControlsAccessChecker ContentRatingProvider { get; set; }

        #endregion

        /// <summary>
        /// Checks whether playback of the provided programModel is restricted.
        /// </summary>
        /// <param name="programModel">The item to check.</param>
        /// <param name="callback">The result callback.</param>
        public void CheckPlaybackContentAccessibility(ProgramModel programModel, Action<bool> callback)
        {
            // When controls are disabled the callback runs synchronously with true; otherwise the
            // answer comes back asynchronously.
            if (!ParentalControlsDisabled
                && !MatchesAllowedLiveProgram(programModel))
            {
                this.CheckContentAccessibility(programModel, ContentAccessType.Supervised, callback);
                return;
            }
            callback(true);
        }

        /// <summary>
        /// Checks whether the provided program model should be restricted.
        /// </summary>
        /// <param name="programModel">The item to check.</param>
        /// <returns>The appropriate restriction type.</returns>
        public ContentRatingFilterType CheckContentAccessibility(ProgramModel programModel)
        {
            if (!ParentalControlsDisabled
                && !MatchesAllowedLiveProgram(programModel))
            {
                // None means no restriction; it is also the result when the check passes.
                var restrictionType = ContentRatingFilterType.None;
                var isAllowed = ContentRatingProvider.CanAccess(CreateContentRatingForMediaContentModel(programModel));
                if (!isAllowed)
                {
                    // A blocked program becomes Obfuscated, still listed but flagged, only when
                    // every signed-in gamer allows unsafe programming; otherwise it is Filtered
                    // and removed. With no one signed in, All returns true, so the result is
                    // Obfuscated.
                    restrictionType = SignedInGamersProvider.AllowUnsafeProgramming() ? ContentRatingFilterType.Obfuscated : ContentRatingFilterType.Filtered;
                }
                return restrictionType;
            }
            return ContentRatingFilterType.None;
        }

        /// <summary>
        /// Filters the specified model list.
        /// </summary>
        /// <param name="modelList">The model list.</param>
        /// <returns>A filtered list of programs.</returns>
        public IEnumerable<MediaContentModel> FilterRestricted(IEnumerable<MediaContentModel> modelList)
        {
            // Items that are not a ProgramModel always pass; only Filtered programs are dropped,
            // and Obfuscated ones stay. ToList runs the checks immediately instead of on each
            // enumeration.
            return
                modelList.Select(
                    itemToCheck =>
                    new
                        {
                            itemToCheck,
                            programModel = itemToCheck as ProgramModel
                        }).Where(b => b.programModel == null || CheckContentAccessibility(b.programModel) != ContentRatingFilterType.Filtered)
                         .Select(b => b.itemToCheck).ToList();
        }

        /// <summary>
        /// Filters the specified model list.
        /// </summary>
        /// <param name="modelList">The model list.</param>
        /// <returns>A filtered list of programs.</returns>
        public List<MediaContentModel> FilterRestricted(List<MediaContentModel> modelList)
        {
            return
                modelList.Select(
                    itemToCheck =>
                    new
                        {
                            itemToCheck, programModel = itemToCheck as ProgramModel
                        }).Where(b => b.programModel == null || CheckContentAccessibility(b.programModel) != ContentRatingFilterType.Filtered)
                         .Select(b => b.itemToCheck).ToList();
        }

        /// <summary>
        /// Filters the specified model list.
        /// </summary>
        /// <typeparam name="T">A type that derives from MediaContentModel</typeparam>
        /// <param name="modelList">The model list.</param>
        /// <returns>A filtered list of programs.</returns>
        public List<T> FilterRestricted<T>(List<T> modelList) where T : ProgramModel
        {
            // Every item is checked; the list is not changed in place.
            return modelList.Where(itemToCheck => CheckContentAccessibility(itemToCheck) != ContentRatingFilterType.Filtered).ToList();
        }

        /// <summary>
        /// Filters the specified model list.
        /// </summary>
        /// <typeparam name="T">A type that derives from MediaContentModel</typeparam>
        /// <param name="modelList">The model list.</param>
        /// <returns>A filtered list of programs.</returns>
        public IEnumerable<T> FilterRestricted<T>(IEnumerable<T> modelList) where T : ProgramModel
        {
            return modelList.Where(itemToCheck => CheckContentAccessibility(itemToCheck) != ContentRatingFilterType.Filtered).ToList();
        }

        /// <summary>
        /// Checks the specified program model to see if the restricted checkbox needs to be set. This call is async because 
        /// the content rating provider needs to check Xbox Live, which takes a bit of time.
        /// </summary>
        /// <param name="programModel">The program model.</param>
        /// <param name="contentAccessType">Type of the content access.</param>
        /// <param name="callback">The callback.</param>
        private void CheckContentAccessibility(ProgramModel programModel, ContentAccessType contentAccessType, Action<bool> callback)
        {
            ContentRatingProvider.CanAccessAsync(contentAccessType, CreateContentRatingForMediaContentModel(programModel), callback);
        }

        /// <summary>
        /// Method to determine a content rating object from a given media content model.  This method
        /// will return ContentRating.Unrated if the mediaContentModel is not a ProgramModel or it has a 
        /// ParentalRating val of -1.
        /// </summary>
        /// <param name="mediaContentModel"> A media content model object. </param>
        /// <returns> A ContentRating object instance. </returns>
        private static ContentRating CreateContentRatingForMediaContentModel(MediaContentModel mediaContentModel)
        {
            var model = mediaContentModel as ProgramModel;
            if (model == null)
            {
                return ContentRating.Unrated;
            }

            // A ParentalRating of -1 marks a program with no rating, which is then treated as
            // unrated.
            return
                     model.ParentalRating != -1 ? new ContentRating(AdaptContentRatingType(model.ContentRatingType), model.ParentalRatingSystem, model.ParentalRating) : ContentRating.Unrated;
        }

        /// <summary>
        /// Maps the model's rating type to the integer the rating object expects: Movie 1, TV 2,
        /// anything else 4.
        /// </summary>
        public static int AdaptContentRatingType(ContentRatingType contentRatingType)
        {
            switch (contentRatingType)
            {
                case ContentRatingType.Movie:
                    return 1;
                case ContentRatingType.TV:
                    return 2;
                case ContentRatingType.Unknown:
                default:
                    return 4;
            }
        }

        #region IAppService

        /// <summary>
        /// Starts service.
        /// </summary>
        public void StartService()
        {
            // Starting the service always turns checks back on, undoing any earlier disable.
            ParentalControlsDisabled = false;
        }

        /// <summary>
        /// Stops service.
        /// </summary>
        public void StopService()
        {
        }

        /// <summary>
        /// When set to true this will disable all parental controls checking on submitted MediaContentModels
        /// </summary>
        public bool ParentalControlsDisabled { get; set; }

        #endregion

        /// <summary>
        /// Determines whether this program is able to bypass parental control settings because it matches and allowed
        /// live program.
        /// </summary>
        /// <param name="programToCheck">The program to check.</param>
        /// <returns>
        ///   <c>true</c> if [is allowed unrestricted live program] [the specified program model]; otherwise, <c>false</c>.
        /// </returns>
        private bool MatchesAllowedLiveProgram(ProgramModel programToCheck)
        {
            return false;
        }
    }
}
