namespace Microsoft.Xbox.Samples.Video.Services.SignedInGamers
{
    using System;
    using Microsoft.Xna.Framework.GamerServices;

    /// <summary>
    /// Defines a signed in gamer.
    /// </summary>
    public interface ISignedInGamer
    {
        /// <summary>
        /// Gets the gamertag for this gamer.
        /// </summary>
        string Gamertag { get; }

        /// <summary>
        /// Shows the upsell UI to let the current signed in gamer sign-in immediately to live.
        /// </summary>
        void ShowUpSell();

        /// <summary>
        /// Begins the async call for showing the marketplace.
        /// </summary>
        /// <param name="purchaseOrder">The request's purchase order.</param>
        /// <param name="callback">The call back.</param>
        /// <param name="state">The state.</param>
        /// <returns>The signal async result.</returns>
        IAsyncResult BeginShowMarketplace(string purchaseOrder, AsyncCallback callback, object state);

        /// <summary>
        /// Ends the async call for the marketplace.
        /// </summary>
        /// <param name="result">The async call's result.</param>
        /// <returns>Returns the SAML token as a string.</returns>
        string EndShowMarketplace(IAsyncResult result);

        /// <summary>
        /// Begins the async call to retrieve the gamer's profile.
        /// </summary>
        /// <param name="callback">The call back.</param>
        /// <param name="asyncState">The async state.</param>
        /// <returns>The signal async result.</returns>
        IAsyncResult BeginGetProfile(AsyncCallback callback, object asyncState);

        /// <summary>
        /// Ends the async call of retrieving an attached gamer's profile.
        /// </summary>
        /// <param name="result">The async result.</param>
        /// <returns>The retrieved gamer profile.</returns>
        GamerProfile EndGetProfile(IAsyncResult result);

        /// <summary>
        /// Gets the profile async.
        /// </summary>
        /// <param name="callback">Callback to invoke with the retrieved profile.</param>
        void GetProfileAsync(Action<GamerProfile> callback);

        /// <summary>
        /// Gets a value indicating whether this user is signed into Live.
        /// </summary>
        bool IsSignedInToLive { get; }

        /// <summary>
        /// Gets a value indicating whether this user should be allowed to access premium video.
        /// </summary>
        bool AllowPremiumVideo { get; }

        /// <summary>
        /// Gets a value indicating whether to allow explicit content.
        /// </summary>
        bool AllowExplicitContent { get; }

        /// <summary>
        /// Gets the real SignedInGamer subject.
        /// </summary>
        SignedInGamer RealSubject { get; }

        /// <summary>
        /// Sets the presence property.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        void SetPresenceProperty(string key, string value);

        /// <summary>
        /// Gets the given presence property, or null if not found.
        /// </summary>
        /// <param name="key">The key for the presence.</param>
        /// <returns>Returns the value of the presence property, or null if not found.</returns>
        string GetPresenceProperty(string key);

        /// <summary>
        /// Gets or sets the presence mode for the user.
        /// </summary>
        string PresenceMode { get; set; }

        /// <summary>
        /// Gets the player's index for this gamer.
        /// </summary>
        int PlayerIndex { get; }

        /// <summary>
        /// Gets a value indicating whether unsafe content access is allowed.
        /// </summary>
        bool AllowUnsafeProgramming { get; }

        /// <summary>
        /// Gets a value indicating whether this user has social network access.
        /// </summary>
        bool AllowSocialNetworkAccess { get; }

        /// <summary>
        /// Gets a value indicating whether this user has the ability to purchase content.
        /// </summary>
        bool AllowPurchaseContent { get; }

        /// <summary>
        /// Asynchronously shows the parental control password.
        /// </summary>
        /// <param name="callback">The callback with the result.</param>
        void ShowParentalControlPasscodeAsync(Action<bool> callback);
    }
}
