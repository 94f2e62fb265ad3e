namespace Microsoft.Xbox.Samples.Video.Services.SignedInGamers
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface for gamers helper methods.
    /// </summary>
    public interface ISignedInGamersProvider
    {
        /// <summary>
        /// Gets the application-owner SignedInGamer for the SignedInGamers collection.  Returns null if no application-owner gamer exists.
        /// </summary>
        ISignedInGamer ApplicationOwnerUser { get; }

        /// <summary>
        /// Gets the SignedInGamer collection.
        /// This is the number of active gamers available to the app based on what the game supports
        /// but is dependent on unplugged controllers. 
        /// </summary>
        List<ISignedInGamer> SignedInGamers { get; }

        /// <summary>
        /// Gets the SignedInGamer collection with the application owner first.
        /// This is the number of active gamers available to the app based on what the game supports
        /// but is dependent on unplugged controllers.  
        /// </summary>
        List<ISignedInGamer> SignedInGamersAppOwnerFirst { get; }

        /// <summary>
        /// Shows the Gamers sign in screen for available Guide controllers.
        /// </summary>
        void ShowSignIn();

        /// <summary>
        /// Determines if all the current signed-in gamers have paid for Xbox LIVE or not.
        /// </summary>
        /// <returns>True if at least one gamer has Xbox LIVE access, false otherwise.</returns>
        bool SignedInGamersHaveXboxLiveAccess();

        /// <summary>
        /// Determines if any of the current signed-in gamers have Premium Video or not.
        /// </summary>
        /// <returns>True if at least one gamer has Live Premium Video access, false otherwise.</returns>
        bool SignedInGamersHavePremiumVideoAccess();

        /// <summary>
        /// If none of the currently signed in gamers have Xbox LIVE, then show the upsell screen where users can sign up for LIVE.
        /// </summary>
        void ShowUpsell();

        /// <summary>
        /// Gets the signed in gamer that matches the given gamer tag.
        /// </summary>
        /// <param name="gamerTag">The Xbox Live gamer tag</param>
        /// <returns>The signed in gamer.</returns>
        ISignedInGamer GetSignedInGamer(string gamerTag);

        /// <summary>
        /// Gets a value indicating whether unsafe content access is allowed.
        /// </summary>
        /// <returns>Whether or not any gamer object has unsafe content access.</returns>
        bool AllowUnsafeProgramming();

        /// <summary>
        /// Determines if all the current signed-in gamers have access to social networks.
        /// </summary>
        /// <returns>True if at least one gamer has access to social networks, false otherwise.</returns>
        bool SignedInGamersHaveSocialNetworkAccess();

        /// <summary>
        /// Gets a value indicating whether any of the signed in gamers have the ability to purchase premium content.
        /// </summary>
        /// <returns>True if at least one gamer can purchase content, false otherwise.</returns>
        bool SignedInGamersHavePurchasingEnabled();
    }
}
