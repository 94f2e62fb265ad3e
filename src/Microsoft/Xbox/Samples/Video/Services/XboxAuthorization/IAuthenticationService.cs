namespace Microsoft.Xbox.Samples.Video.Services.XboxAuthorization
{
    using System;

    /// <summary>
    /// Indicates the return results of the association status.
    /// </summary>
    public enum AssociationResultsStatus
    {
        /// <summary>
        /// Associating the user succeeded.
        /// </summary>
        Success,

        /// <summary>
        /// Associating failed because the username was invalid.
        /// </summary>
        InvalidUserName,

        /// <summary>
        /// Associating failed because both the username and password were invalid.
        /// </summary>
        InvalidUserNamePassword,

        /// <summary>
        /// Associating failed because we were unable to get the application token.
        /// </summary>
        UnableToRetrieveApplicationToken
    }

    /// <summary>
    /// Authentication Service
    /// </summary>
    public interface IAuthenticationService
    {
        /// <summary>
        /// Validates the provided credentials against the Live Identity service and associates the
        /// user with an XBOX LIVE gamertag.  Will return back either a success on login or a failure type.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="callback">The success/failure result callback.</param>
        void AssociateActiveUser(string userName, string password, Action<AssociationResultsStatus> callback);
    }
}
