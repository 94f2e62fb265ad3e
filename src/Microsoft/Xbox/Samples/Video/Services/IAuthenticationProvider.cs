namespace Microsoft.Xbox.Samples.Video.Services
{
    using System;

    /// <summary>
    /// A service to enable the VSP to Xbox and Microsoft Live Identity providers.
    /// </summary>
    public interface IAuthenticationProvider
    {
        /// <summary>
        /// Validates the provided credentials against the Live Identity service and associates the
        /// user with an XBOX LIVE gamertag.  Will return back a SAML token on success or an error describing back why
        /// the associating of the user failed.
        /// </summary>
        /// <param name="samlToken">The Saml token.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="callback">The success/failure result callback.</param>
        void AssociateUser(byte[] samlToken, string userName, string password, Action<bool, string> callback);
        
        /// <summary>
        /// Gets the application auth token.
        /// </summary>
        /// <param name="samlToken">The saml OAuth token.</param>
        /// <param name="callback">The success/failure result callback.</param>
        void GetAppToken(byte[] samlToken, Action<bool, string> callback);
    }
}
