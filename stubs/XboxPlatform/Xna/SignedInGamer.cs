// Stands in for XNA gamer services: the signed-in gamers, their privileges, presence and profile
// (a blank picture), the guide's sign-in, upsell, marketplace and parental passcode, all as the
// shell's signed-in profiles say (XboxPlatform.ConsoleShell). Asynchronous calls complete at once.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Windows;
using XboxPlatform;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers
        {
            get
            {
                var gamers = new List<SignedInGamer>();
                foreach (var profile in ConsoleShell.Profiles)
                {
                    gamers.Add(profile.Gamer);
                }

                return new SignedInGamerCollection(gamers);
            }
        }

        public string Gamertag { get; protected set; }
    }

    public sealed class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> gamers)
            : base(gamers)
        {
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        internal SignedInEventArgs(SignedInGamer gamer)
        {
            this.Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        internal SignedOutEventArgs(SignedInGamer gamer)
        {
            this.Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class ShowParentControlPasscodeCompletedEventArgs : EventArgs
    {
        internal ShowParentControlPasscodeCompletedEventArgs(bool passCodeEntered, object userState)
        {
            this.PassCodeEntered = passCodeEntered;
            this.UserState = userState;
        }

        public bool PassCodeEntered { get; private set; }

        public object UserState { get; private set; }
    }

    /// <summary>
    /// What a profile may do: Live gives premium video, social networks and purchases; a child's
    /// limits take away explicit content, unsafe programming, social networks and purchases.
    /// </summary>
    public sealed class GamerPrivileges
    {
        private readonly ShellProfile profile;

        internal GamerPrivileges(ShellProfile profile)
        {
            this.profile = profile;
        }

        public bool AllowPremiumVideo
        {
            get { return this.profile.IsLive; }
        }

        public bool AllowExplicitContent
        {
            get { return !this.profile.IsChild; }
        }

        public bool AllowUnsafeProgramming
        {
            get { return !this.profile.IsChild; }
        }

        public bool AllowSocialNetworkAccess
        {
            get { return this.profile.IsLive && !this.profile.IsChild; }
        }

        public bool AllowPurchaseContent
        {
            get { return this.profile.IsLive && !this.profile.IsChild; }
        }
    }

    public sealed class GamerPresence
    {
        private readonly ShellProfile profile;

        internal GamerPresence(ShellProfile profile)
        {
            this.profile = profile;
            this.Properties = new GamerPresencePropertyCollection(profile);
        }

        public string PresenceModeString
        {
            get { return this.profile.PresenceMode; }
            set { this.profile.PresenceMode = value; }
        }

        public GamerPresencePropertyCollection Properties { get; private set; }
    }

    /// <summary>
    /// Presence properties by key; a key never set reads as null.
    /// </summary>
    public sealed class GamerPresencePropertyCollection
    {
        private readonly ShellProfile profile;

        internal GamerPresencePropertyCollection(ShellProfile profile)
        {
            this.profile = profile;
        }

        public string this[string key]
        {
            get
            {
                string value;
                return this.profile.Presence.TryGetValue(key, out value) ? value : null;
            }

            set
            {
                this.profile.Presence[key] = value;
            }
        }
    }

    public sealed class GamerProfile : IDisposable
    {
        /// <summary>
        /// The gamer picture: blank.
        /// </summary>
        public Stream GetGamerPicture()
        {
            return new MemoryStream(new byte[0]);
        }

        public void Dispose()
        {
        }
    }

    public sealed class SignedInGamer : Gamer
    {
        private readonly ShellProfile profile;

        internal SignedInGamer(ShellProfile profile)
        {
            this.profile = profile;
            this.Gamertag = profile.Gamertag;
            this.Privileges = new GamerPrivileges(profile);
            this.Presence = new GamerPresence(profile);
        }

        public static event EventHandler<SignedInEventArgs> SignedIn;

        public static event EventHandler<SignedOutEventArgs> SignedOut;

        public event EventHandler<ShowParentControlPasscodeCompletedEventArgs> ShowParentControlPasscodeCompleted;

        public PlayerIndex PlayerIndex
        {
            get { return this.profile.PlayerIndex; }
        }

        public bool IsSignedInToLive
        {
            get { return this.profile.IsLive; }
        }

        public GamerPrivileges Privileges { get; private set; }

        public GamerPresence Presence { get; private set; }

        /// <summary>
        /// The most a profile may watch of a content type: a child's limits deny unrated content
        /// (level 0), everything else is allowed in full (level 255).
        /// </summary>
        public ContentRating GetRating(ContentType contentType)
        {
            var allowed = !this.profile.IsChild || contentType != ContentType.Unrecognized;
            return new ContentRating((int)contentType, 0, allowed ? 255 : 0);
        }

        /// <summary>
        /// The guide's sign-in, open until a profile signs in or the user cancels it.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            ConsoleShell.ShowSignIn();
        }

        public static void ShowSignInForTrackedUser(int trackingId, bool onlineOnly)
        {
            ConsoleShell.ShowSignIn();
        }

        public string GetLiveLocale()
        {
            return this.profile.Locale ?? string.Empty;
        }

        /// <summary>
        /// The upsell to a paid membership, for a profile without one; the user closes it.
        /// </summary>
        public void ShowUpSell()
        {
            if (!this.profile.IsLive)
            {
                ConsoleShell.Open(new ShellDialog("Xbox LIVE Gold", "A Gold membership is needed to watch.", new[] { "Back" }, result => { }));
            }
        }

        public void ShowUpSell(int trackingId)
        {
            this.ShowUpSell();
        }

        /// <summary>
        /// The marketplace stand-in answers unpaid: no receipt.
        /// </summary>
        public IAsyncResult BeginShowMarketplace(int? trackingId, string purchaseOrder, AsyncCallback callback, object state)
        {
            return CompletedResult.Complete(null, callback, state);
        }

        public string EndShowMarketplace(IAsyncResult result)
        {
            return string.Empty;
        }

        public IAsyncResult BeginGetProfile(AsyncCallback callback, object asyncState)
        {
            return CompletedResult.Complete(new GamerProfile(), callback, asyncState);
        }

        public GamerProfile EndGetProfile(IAsyncResult result)
        {
            return (GamerProfile)((CompletedResult)result).Value;
        }

        /// <summary>
        /// Asks for the parental passcode; the first button means the parent entered it.
        /// </summary>
        public void ShowParentalControlPasscodeAsync(object userState)
        {
            ConsoleShell.Open(new ShellDialog("Parental controls", "Enter the passcode to continue.", new[] { "OK", "Cancel" }, result =>
            {
                if (this.ShowParentControlPasscodeCompleted != null)
                {
                    this.ShowParentControlPasscodeCompleted(this, new ShowParentControlPasscodeCompletedEventArgs(result == 0, userState));
                }
            }));
        }

        public void ShowParentalControlPasscodeAsync(int trackingId, object userState)
        {
            this.ShowParentalControlPasscodeAsync(userState);
        }

        public override string ToString()
        {
            return this.Gamertag;
        }

        internal ShellProfile Profile
        {
            get { return this.profile; }
        }

        /// <summary>
        /// A new run of the app starts with no one listening.
        /// </summary>
        internal static void ForgetListeners()
        {
            SignedIn = null;
            SignedOut = null;
        }

        internal static void RaiseSignedIn(SignedInGamer gamer)
        {
            var handler = SignedIn;
            if (handler != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(new Action(() => handler(null, new SignedInEventArgs(gamer))));
            }
        }

        internal static void RaiseSignedOut(SignedInGamer gamer)
        {
            var handler = SignedOut;
            if (handler != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(new Action(() => handler(null, new SignedOutEventArgs(gamer))));
            }
        }
    }

    /// <summary>
    /// An asynchronous call that completed when it began; the callback runs at once.
    /// </summary>
    internal sealed class CompletedResult : IAsyncResult
    {
        private CompletedResult(object value, object state)
        {
            this.Value = value;
            this.AsyncState = state;
        }

        public object Value { get; private set; }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return new ManualResetEvent(true); }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }

        internal static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            var result = new CompletedResult(value, state);
            if (callback != null)
            {
                callback(result);
            }

            return result;
        }
    }
}
