namespace Microsoft.Xbox.Samples.Video.Services.SignedInGamers
{
    using Microsoft.Xna.Framework.GamerServices;
    using System;
    using Microsoft.Xbox.Input;
    using Microsoft.Xbox.Samples.Video.Common;
    using Microsoft.Xbox.Samples.Video.Common.Helpers;
    using Microsoft.Xbox.Samples.Video.Common.Logging;

    /// <summary>
    /// Small wrapper around the singed in gamer so that we can hide mock it for the unit tests.
    /// </summary>
    public class SignedInGamerWrapper : ISignedInGamer
    {
        /// <summary>
        /// The real signed in gamer
        /// </summary>
        private readonly SignedInGamer realSignedInGamerSubject;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignedInGamerWrapper" /> class.
        /// </summary>
        /// <param name="signedInGamer">the real signed in gamer that will get wrapped.</param>
        public SignedInGamerWrapper(SignedInGamer signedInGamer)
        {
            this.realSignedInGamerSubject = signedInGamer;
        }

        /// <summary>
        /// Gets the gamertag from the real signed in gamer
        /// </summary>
        /// <value>The gamertag of the real object.</value>
        /// <seealso cref="Gamer.Gamertag"/>
        public string Gamertag
        {
            get { return this.realSignedInGamerSubject.Gamertag; }
        }

        /// <summary>
        /// Displays up-sell UI for AllowExplicitContent.
        ///
        /// 1) For allowed users, this does nothing
        /// 2) If the user is not logged in, this prompts the user to log in with an Xbox LIVE
        ///    Gold account.
        /// 3) For logged-in users with unsuitable membership types, this directs the user to
        ///    upgrade their account to a suitable level.
        ///
        /// Platform UI will be displayed until the user has completed viewing (option 1 or 2) or
        /// until the user declines to view (option 3).
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// If the Presence Mode is not set.  For more information, see SignedInGamer.Presence.PresenceString.
        /// </exception>
        /// <exception cref="ObjectDisposedException">If the local signed-in gamer has signed out.</exception>
        public void ShowUpSell()
        {
            // With Kinect input, the call goes with the engaged user's tracking id so the UI is
            // tied to that user; otherwise the controller overload is used.
            if (Kinect.CurrentInputModality == InputModality.Kinect)
            {
                this.realSignedInGamerSubject.ShowUpSell(Kinect.EngagedUserInformation.TrackingId);
            }
            else
            {
                this.realSignedInGamerSubject.ShowUpSell();
            }
        }

        /// <summary>
        /// Displays the marketplace UI page using the specified purchase order.
        /// For more information, see IAP Purchasing on
        /// Silverlight for Windows Phone page.
        /// Platform UI will be displayed until the user has completed purchase or has returned.
        /// </summary>
        /// <param name="purchaseOrder">
        /// The purchase order of the product to be purchased.
        /// The actual product ID on Xbox LIVE at the closet SME
        /// non debug only.
        /// </param>
        /// <param name="state">
        /// A User-defined object that qualifies or contains information about an asynchronous operation. 
        /// This object is passed to the callback delegate when the operation completes.
        /// </param>
        /// <param name="callback">
        /// An System.AsyncCallback delegate that references the method to invoke when
        /// the operation completes.
        /// </param>
        /// <returns>
        /// Returns null when purchasing is disabled.
        /// </returns>
        /// <exception cref="System.InvalidOperationException">
        /// Attempts to purchase this product will fail if App Settings are disabled for
        /// purchases. For more information, see IAP Purchasing on Silverlight
        /// for Windows Phone.
        /// </exception>
        /// <exception cref="System.ObjectDisposedException">If the local signed-in gamer has signed out.</exception>
        /// <remarks>
        /// If multiple controllers are signed in and the trigger is from a guide button
        /// on a controller, this method will throw an InvalidOperationException.
        /// In this case, use BeginShowMarketPlace(SignedInGamer, String, AsyncCallback, Object).
        /// </remarks>
        public IAsyncResult BeginShowMarketplace(string purchaseOrder, AsyncCallback callback, object state)
        {
            // With purchasing disabled the callback is invoked synchronously with null and no UI
            // is shown.
            if (!Settings.IsPurchasingEnabled)
            {
                callback(null);
                return null;
            }

            if (Kinect.CurrentInputModality == InputModality.Kinect)
            {
                return this.realSignedInGamerSubject.BeginShowMarketplace(
                    Kinect.EngagedUserInformation.TrackingId, 
                    purchaseOrder, 
                    callback, 
                    state);
            }
            else
            {
                // Null here means no Kinect tracking id.
                return this.realSignedInGamerSubject.BeginShowMarketplace(null, purchaseOrder, callback, state);
            }
        }

        /// <summary>
        /// Completes the specified asynchronous operation to retrieve the return values
        /// after users have originally entered the UI page via a call to BeginShowMarketplace.
        /// </summary>
        /// <param name="result">
        /// The pending asynchronous request, which is returned by
        /// Microsoft.Xna.Framework.GamerServices.SignedInGamer.BeginShowMarketplace or if
        /// the purchasing is not enable an null string is returned.
        /// </param>
        /// <returns>
        /// Returns a string that represents the receipt (a table) or an empty string if
        /// the marketplace call failed.
        /// </returns>
        /// <exception cref="ObjectDisposedException">
        /// If the object has been disposed.
        /// </exception>
        public string EndShowMarketplace(IAsyncResult result)
        {
            if (!Settings.IsPurchasingEnabled)
            {
                // A fixed text is returned with purchasing disabled, so callers still get a
                // non-empty receipt.
                return "receipt (purchasing disabled)";
            }
            
            try
            {                  
                return this.realSignedInGamerSubject.EndShowMarketplace(result);
            }
            catch (InvalidOperationException e)
            {
                // A failed or abandoned marketplace visit yields an empty receipt instead of an
                // exception.
                Logger.Log(e); // Typically this occurs when we go into the guide to make a purchase, then leave right away.
                return string.Empty;
            }
        }

        /// <summary>
        /// Begins an asynchronous operation to load the gamer profile. If the gamer profile
        /// needs to be loaded due to a cache miss, this operation will fail. Use SignedInGamer.GetProfile()
        /// to load a gamer profile for a controller and then retry the operation.
        /// </summary>
        /// <param name="callback">
        /// Callback method that Live Integration will call when the request is complete.
        /// </param>
        /// <param name="asyncState">A User-defined object that qualifies or contains information about an asynchronous operation.</param>
        /// <returns>
        /// An IAsyncResult that represents the asynchronous get operation, which could
        /// be still pending. Use EndGetProfile to return a GamerProfile object.
        /// </returns>
        /// <exception cref="Microsoft.Xna.Framework.GamerServices.GuideAlreadyVisibleException">
        /// Guide functionality is temporarily not available due to a pending guide request.
        /// 
        /// A call is made while a live dependency is getting another profile asynchronously. For more information 
        /// on how to asynchronously get another profiles, see this.realSignedInGamerSubject.MSDN article Guide Integration Overview.
        /// </exception>
        public IAsyncResult BeginGetProfile(AsyncCallback callback, object asyncState)
        {
            // Null results only when the wrapper was built with a null gamer.
            if (this.realSignedInGamerSubject != null)
            {
                return this.realSignedInGamerSubject.BeginGetProfile(callback, asyncState);
            }

            return null;
        }

        /// <summary>
        /// Retrieves the asynchronous request that was made by BeginGetProfile.
        /// </summary>
        /// <param name="result">
        /// An IAsyncResult object that represents the pending request for a profile.
        /// </param>
        /// <returns>Returns a GamerProfile object, which may be empty.</returns>
        public GamerProfile EndGetProfile(IAsyncResult result)
        {
            if (this.realSignedInGamerSubject != null)
            {
                return this.realSignedInGamerSubject.EndGetProfile(result);
            }

            return null;
        }
        
        /// <summary>
        /// Starts getting player information asynchronously and returns the result in callback method.
        /// </summary>
        /// <param name="callback">The method to be called when the player information is retrieved.</param>
        public void GetProfileAsync(Action<GamerProfile> callback)
        {
            // Unlike BeginGetProfile, this does not check for a null gamer.
            this.realSignedInGamerSubject.BeginGetProfile(ar =>
            {
                callback(this.realSignedInGamerSubject.EndGetProfile(ar));
            }, null);
        }

        /// <summary>
        /// Gets a value indicating whether the user is signed in to Live.
        /// </summary>
        /// <value>
        /// True if the user is signed in to Live; otherwise, false.
        /// </value>
        public bool IsSignedInToLive
        {
            get { return this.realSignedInGamerSubject.IsSignedInToLive; }
        }

        /// <summary>
        /// Gets a value indicating whether the profile must be filtered to include only explicit (or not explicit)
        /// content. Explicit content may be deemed unsuitable for those of a generally young disposition.
        /// It is recommended to comply with this privilege setting. Access to purchase this explicit content is controlled
        /// via the AllowPurchaseContent privilege of this gamer Profile.
        /// </summary>
        public bool AllowExplicitContent
        {
            get { return this.realSignedInGamerSubject.Privileges.AllowExplicitContent; }
        }

        /// <summary>
        /// Returns the realSignedInGamerSubject signed in gamers instance passed in to this wrapper.
        /// </summary>
        public SignedInGamer RealSubject
        {
            get
            {
                return this.realSignedInGamerSubject;
            }
        }

        /// <summary>
        /// Gets or sets the PresenceMode
        /// </summary>
        public string PresenceMode
        {
            get
            {
                return this.realSignedInGamerSubject.Presence.PresenceModeString;
            }

            set
            {
                this.realSignedInGamerSubject.Presence.PresenceModeString = value;
            }
        }

        /// <summary>
        /// Sets the mode value (Like Collection, Playing Video).
        /// </summary>
        /// <param name="key">The presence key</param>
        /// <param name="value">The presence value</param>
        public void SetPresenceProperty(string key, string value)
        {
            this.realSignedInGamerSubject.Presence.Properties[key] = value;
        }


        /// <summary>
        /// Gets the mode value (Like Collection, Playing Video).
        /// </summary>
        /// <param name="key">The presence key</param>
        /// <returns>The presenece value.</returns>
        public string GetPresenceProperty(string key)
        {
            // Reading a key that has no value throws when ToString is called on null.
            return this.realSignedInGamerSubject.Presence.Properties[key].ToString();
        }

        /// <summary>
        /// Gets a value indicating whether the profile is allowed premium (HD) content.
        /// Is faced with minutes watched each month for live viewers.
        /// For other experiences that don't have limited viewing, this could be used to show 1080p 
        /// to the subscriber while showing 900p to the not-subscriber.
        /// </summary>
        public bool AllowPremiumVideo
        {
            get
            {
                return this.realSignedInGamerSubject.Privileges.AllowPremiumVideo;
            }
        }

        /// <summary>
        /// Gets the player index. For more information, see PlayerIndex.
        /// </summary>
        public int PlayerIndex
        {
            get
            {
                // Converted to int; LocalStorageSearchDataProvider casts this back to
                // SmoothPlayerIndex.
                return (int)this.realSignedInGamerSubject.PlayerIndex;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the profile is allowed to play with unsafe programming
        /// which may contain modifications that could be deemed cheathing and not conforming.
        /// It is recommended to comply with this privilege setting. This setting may be used to construct
        /// segregated networks so that unsafe programmers can play with others that choose to.
        /// http://go.microsoft.com/fwlink?LinkId=224526.
        /// </summary>
        public bool AllowUnsafeProgramming
        {
            get { return this.realSignedInGamerSubject.Privileges.AllowUnsafeProgramming; }
        }

        /// <summary>
        /// Gets a value indicating whether the profile is allowed to access social network content,
        /// such as Facebook or Twitter.
        /// It is recommended to comply with this privilege setting for example when the SignedInGamer wants 
        /// to send a GamerInvite. Values of individual Profile APIs can still be accessed by the game title
        /// and would need to be moderated in the experience by the game title.
        /// </summary>
        public bool AllowSocialNetworkAccess
        {
            get { return this.realSignedInGamerSubject.Privileges.AllowSocialNetworkAccess; }
        }

        /// <summary>
        /// Gets a value indicating whether the profile is allowed to purchase content.
        /// This setting may be used in conjunction with AllowExplicitContent to further control who
        /// can access explicit content. Other controls may include age checks or controls from firmware.
        /// It is recommended to comply with this privilege setting. 
        /// http://go.microsoft.com/fwlink?LinkId=225770.
        /// </summary>
        public bool AllowPurchaseContent
        {
            get { return this.realSignedInGamerSubject.Privileges.AllowPurchaseContent; }
        }

        #region Parental Controls

        /// <summary>
        /// The callback goes in as user state and is read back in the completed handler, so every
        /// call needs an Action&lt;bool&gt;.
        /// </summary>
        public void ShowParentalControlPasscodeAsync(Action<bool> callback)
        {
            // Subscribed per call and removed in the handler, so each request gets one callback.
            this.RealSubject.ShowParentControlPasscodeCompleted += this.RealSubjectShowParentControlPasscodeCompleted;

            if (Kinect.CurrentInputModality == InputModality.Kinect)
            {
                // Waits until the Guide is closed, since guide calls fail while it is visible.
                NuiGuideHelper.BeginInvokeWhenGuideNotVisible(new Action<int, object>(this.RealSubject.ShowParentalControlPasscodeAsync), Kinect.EngagedUserInformation.TrackingId, callback);
            }
            else
            {
                NuiGuideHelper.BeginInvokeWhenGuideNotVisible(new Action<object>(this.RealSubject.ShowParentalControlPasscodeAsync), callback);
            }
        }

        protected void RealSubjectShowParentControlPasscodeCompleted(object sender, ShowParentControlPasscodeCompletedEventArgs e)
        {
            this.RealSubject.ShowParentControlPasscodeCompleted -= this.RealSubjectShowParentControlPasscodeCompleted;

            // Invalid if the passcode UI was started elsewhere with other user state.
            var callback = (Action<bool>)e.UserState;

            callback(e.PassCodeEntered);
        }

        #endregion
    }
}
