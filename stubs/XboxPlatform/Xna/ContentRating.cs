// Stands in for XNA gamer services: parental control checks of a content rating against the
// signed-in profiles (XboxPlatform.ConsoleShell). A child's limits deny unrated content; under
// supervised access the console then asks a parent for the passcode.
using System;
using System.Linq;
using System.Windows;
using XboxPlatform;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum ContentAccessType
    {
        Supervised
    }

    /// <summary>
    /// The content types a profile's limits are set for, by their rating type.
    /// </summary>
    public enum ContentType
    {
        FeatureFilm = 1,
        Tv = 2,
        Unrecognized = 4
    }

    public class ContentAccessConfirmationCompletedEventArgs : EventArgs
    {
        internal ContentAccessConfirmationCompletedEventArgs(bool result, object userState)
        {
            this.Result = result;
            this.UserState = userState;
        }

        public bool Result { get; private set; }

        public object UserState { get; private set; }
    }

    /// <summary>
    /// A rating: its type (1 movie, 2 TV, 4 unrecognized), system and level.
    /// </summary>
    public class ContentRating
    {
        private const int UnrecognizedType = 4;

        public static readonly ContentRating Unrated = new ContentRating(UnrecognizedType, 0, 0);

        public ContentRating(int ratingType, int ratingSystem, int ratingLevel)
        {
            this.RatingType = ratingType;
            this.RatingSystem = ratingSystem;
            this.RatingLevel = ratingLevel;
        }

        public static event EventHandler<ContentAccessConfirmationCompletedEventArgs> AccessConfirmationCompleted;

        public int RatingType { get; private set; }

        public int RatingSystem { get; private set; }

        public int RatingLevel { get; private set; }

        /// <summary>
        /// True when every gamer may see the content; a gamer who is not signed in throws.
        /// </summary>
        public static bool CanAccess(SignedInGamer[] gamers, ContentRating contentRating)
        {
            if (gamers.Any(g => g == null || !ConsoleShell.IsSignedIn(g.Profile)))
            {
                throw new InvalidOperationException("A gamer in the check is not signed in");
            }

            return gamers.All(g => !g.Profile.IsChild || contentRating.RatingType != UnrecognizedType);
        }

        /// <summary>
        /// Answers through AccessConfirmationCompleted: at once when allowed, else after a parent
        /// is asked for the passcode (the first button means it was entered).
        /// </summary>
        public static void CanAccessAsync(SignedInGamer[] gamers, ContentAccessType accessType, ContentRating contentRating, object userState)
        {
            if (CanAccess(gamers, contentRating))
            {
                Deployment.Current.Dispatcher.BeginInvoke(new Action(() => Complete(true, userState)));
                return;
            }

            ConsoleShell.Open(new ShellDialog("Parental controls", "This content is blocked. Enter the passcode to allow it.", new[] { "OK", "Cancel" }, result => Complete(result == 0, userState)));
        }

        private static void Complete(bool result, object userState)
        {
            if (AccessConfirmationCompleted != null)
            {
                AccessConfirmationCompleted(null, new ContentAccessConfirmationCompletedEventArgs(result, userState));
            }
        }
    }
}
