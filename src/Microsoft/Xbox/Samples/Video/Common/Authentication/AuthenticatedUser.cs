namespace Microsoft.Xbox.Samples.Video.Common.Authentication
{
    /// <summary>
    /// A user who is signed in through the AuthenticationService.
    /// </summary>
    public class AuthenticatedUser : IAuthenticatedUser
    {
        /// <summary>
        /// Xbox User Id associated with this user
        /// </summary>
        public long XboxUserId { get; set; }

        /// <summary>
        /// The app token associated with this user
        /// </summary>
        public string AppToken { get; set; }

        /// <summary>
        /// Whether or not this user is the application owner
        /// </summary>
        public bool IsApplicationOwnerUser { get; set; }

        /// <summary>
        /// The gamertag associated with this user
        /// </summary>
        public string GamerTag { get; set; }

        /// <summary>
        /// The player's index, determined by the order they signed on and didn't sign off
        /// </summary>
        public int PlayerIndex { get; set; }
    }
}
