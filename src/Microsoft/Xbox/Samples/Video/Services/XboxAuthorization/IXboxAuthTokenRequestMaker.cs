namespace Microsoft.Xbox.Samples.Video.Services.XboxAuthorization
{
    using System;

    /// <summary>
    /// Xbox Authorization token request maker.
    /// </summary>
    public interface IXboxAuthTokenRequestMaker
    {
        /// <summary>
        /// Gets the Xbox authentication token.
        /// </summary>
        /// <param name="playerIndex">The player's index.</param>
        /// <param name="urn">The Xbox OAuth cloud service target URN.</param>
        /// <param name="callback">The callback that returns the xbox token.</param>
        void GetTokenAsync(int playerIndex, Uri urn, Action<XboxAuthorizationToken> callback);
    }
}
