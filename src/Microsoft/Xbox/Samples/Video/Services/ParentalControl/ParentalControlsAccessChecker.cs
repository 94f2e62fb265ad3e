/*
 * Decides whether the current player may view content with a given ContentRating, either directly
 * through CanAccess or through CanAccessAsync with a bool callback. Both hand ContentRating a
 * one-element gamer array built from the first signed-in gamer. Both turn
 * InvalidOperationException and ArgumentException into a denial, and an ArgumentException also
 * shows an error page outside the US locale. The asynchronous path subscribes a static handler to
 * ContentRating.AccessConfirmationCompleted before starting and passes the callback as user state.
 * That handler unsubscribes itself and calls the callback with the result.
 */
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using System;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Common.Exceptions;

namespace Microsoft.Xbox.Samples.Video.Services.ParentalControl
{
    public class ParentalControlsAccessChecker : IParentalControlsAccessChecker
    {
        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider
        {
            get;
            set;
        }

        /// <summary>
        /// Either caught exception means no access; other exception types propagate to the caller.
        /// </summary>
        public bool CanAccess(ContentRating contentRating)
        {
            try
            {
                return ContentRating.CanAccess(SignedInGamerCollectionToArrayCanAccessWorkaround(Gamer.SignedInGamers), contentRating);
            }
            catch (InvalidOperationException)
            {
                ParentalControlsAccessChecker.LogCanAccessInvalidOperationException();
                return false;
            }
            catch (ArgumentException)
            {
                ParentalControlsAccessChecker.ErrorIfNotUsLocale();
                return false;
            }
        }

        /// <summary>
        /// Outside the US locale it sends the player to the error prompt page with the non-US
        /// locale message; in the US locale it does nothing, and the caller's false result stands
        /// alone.
        /// </summary>
        private static void ErrorIfNotUsLocale()
        {
            if (!Localization.IsLocaleUs)
            {
                Messenger.Default.Send(new NavigateToMessage(Pages.ErrorPromptPage, new ErrorData { Message = Localize.ErrorPromptHeaderLabelNonUsLocalMessage, Title = Localize.ErrorPromptHeaderLabelNonUsLocalTitle, ErrorOptionsProvided = default(ErrorOptions) }));
            }
        }

        public void CanAccessAsync(ContentAccessType accessType, ContentRating contentRating, Action<bool> callback)
        {
            try
            {
                // Register the event handler
                ContentRating.AccessConfirmationCompleted += ContentRatingAccessConfirmationCompleted;

                // Order must match the Action<SignedInGamer[], ContentAccessType, ContentRating,
                // object> delegate below; the callback goes last as the object user state that the
                // completion handler reads back.
                object[] arguments = new object[]{
                    SignedInGamerCollectionToArrayCanAccessWorkaround(Gamer.SignedInGamers),
                    accessType,
                    contentRating,
                    callback};

                // Call CanAccess to begin the process
                NuiGuideHelper.BeginInvokeWhenGuideNotVisible(new Action<SignedInGamer[], ContentAccessType, ContentRating, object>(ContentRating.CanAccessAsync), arguments);
            }
            catch (InvalidOperationException)
            {
                // Undoes the subscription made above, since no confirmation will arrive for a
                // request that failed to start.
                ContentRating.AccessConfirmationCompleted -= ContentRatingAccessConfirmationCompleted;
                ParentalControlsAccessChecker.LogCanAccessInvalidOperationException();
                callback(false);
            }
            catch (ArgumentException)
            {
                ContentRating.AccessConfirmationCompleted -= ContentRatingAccessConfirmationCompleted;
                ParentalControlsAccessChecker.ErrorIfNotUsLocale();
                callback(false);
            }
        }

        /// <summary>
        /// UserState must be the Action&lt;bool&gt; placed last in the arguments by CanAccessAsync,
        /// or the cast throws.
        /// </summary>
        public static void ContentRatingAccessConfirmationCompleted(object sender, ContentAccessConfirmationCompletedEventArgs e)
        {
            // Unregister the event handler
            ContentRating.AccessConfirmationCompleted -= ContentRatingAccessConfirmationCompleted;

            // Get our callback back from userState
            var callback = (Action<bool>)e.UserState;

            // Give the callback the result
            callback(e.Result);
        }

        private static SignedInGamer[] SignedInGamerCollectionToArray(SignedInGamerCollection signedInGamerCollection)
        {
            // Copies by index; an empty collection gives an empty array.
            SignedInGamer[] array = new SignedInGamer[signedInGamerCollection.Count];

            for (int i = 0; i <= signedInGamerCollection.Count - 1; i++)
            {
                array[i] = signedInGamerCollection[i];
            }

            return array;
        }

        private static SignedInGamer[] SignedInGamerCollectionToArrayCanAccessWorkaround(SignedInGamerCollection signedInGamerCollection)
        {
            // With no signed-in gamer, FirstOrDefault gives null, so the array holds one null
            // element.
            var local = Gamer.SignedInGamers.FirstOrDefault(); // picks the first local player
            return new[] { local }; // style cop doesn't like this, but it's a workaround for a sdk bug
        }

        private static void LogCanAccessInvalidOperationException()
        {
        }
    }
}
