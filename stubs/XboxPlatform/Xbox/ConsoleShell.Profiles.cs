// Stands in for the console's shell: the signed-in profiles (Live or offline, a child with
// parental limits, a private one), the data folder that holds each profile's storage, the voice
// phrases the user says, the Kinect sensor and the social posts sent, as the shell stand-in
// (stubs/XboxHost) drives and reads them. The app hears of changes on its dispatcher.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Xbox.Controls;
using Microsoft.Xbox.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace XboxPlatform
{
    /// <summary>
    /// A profile signed in on the console.
    /// </summary>
    public sealed class ShellProfile
    {
        private readonly Dictionary<string, string> presence = new Dictionary<string, string>();

        internal ShellProfile(string gamertag, PlayerIndex playerIndex, bool isLive, bool isChild, bool isPrivate)
        {
            this.Gamertag = gamertag;
            this.PlayerIndex = playerIndex;
            this.IsLive = isLive;
            this.IsChild = isChild;
            this.IsPrivate = isPrivate;
            this.Locale = "en-US";

            // A stable id per gamertag (FNV-1a), so stored data and tokens survive a new run.
            ulong hash = 14695981039346656037UL;
            foreach (var b in Encoding.UTF8.GetBytes(gamertag))
            {
                hash = (hash ^ b) * 1099511628211UL;
            }

            this.Xuid = 0x0009000000000000L | (long)(hash & 0x0000FFFFFFFFFFFFUL);
            this.Gamer = new SignedInGamer(this);
        }

        public string Gamertag { get; private set; }

        public PlayerIndex PlayerIndex { get; private set; }

        /// <summary>
        /// Signed in to Live (a paid membership); an offline profile is not.
        /// </summary>
        public bool IsLive { get; private set; }

        /// <summary>
        /// Has parental limits: unrated content is denied unless a parent enters the passcode.
        /// </summary>
        public bool IsChild { get; private set; }

        /// <summary>
        /// Refuses to share what it watches.
        /// </summary>
        public bool IsPrivate { get; private set; }

        public long Xuid { get; private set; }

        public string Locale { get; set; }

        public string PresenceMode { get; internal set; }

        /// <summary>
        /// The presence properties the app has set, by key.
        /// </summary>
        public IDictionary<string, string> Presence
        {
            get { return this.presence; }
        }

        /// <summary>
        /// The folder that holds this profile's storage containers.
        /// </summary>
        public string StorageFolder
        {
            get { return Path.Combine(ConsoleShell.DataFolder, this.Gamertag); }
        }

        internal SignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// A link posted to a social network for a profile.
    /// </summary>
    public sealed class ShellSocialPost
    {
        internal ShellSocialPost(string gamertag, string title, Uri titleUri)
        {
            this.Gamertag = gamertag;
            this.Title = title;
            this.TitleUri = titleUri;
        }

        public string Gamertag { get; private set; }

        public string Title { get; private set; }

        public Uri TitleUri { get; private set; }
    }

    public static partial class ConsoleShell
    {
        private static readonly List<ShellProfile> profiles = new List<ShellProfile>();
        private static readonly List<ShellSocialPost> socialPosts = new List<ShellSocialPost>();
        private static ShellDialog signInDialog;

        static ConsoleShell()
        {
            DataFolder = Path.Combine(AppContext.BaseDirectory, "data");
        }

        /// <summary>
        /// The folder under which each profile's storage lies, one folder a profile.
        /// </summary>
        public static string DataFolder { get; set; }

        /// <summary>
        /// The signed-in profiles by player index.
        /// </summary>
        public static IList<ShellProfile> Profiles
        {
            get
            {
                lock (profiles)
                {
                    return profiles.OrderBy(p => p.PlayerIndex).ToList();
                }
            }
        }

        public static IList<ShellSocialPost> SocialPosts
        {
            get
            {
                lock (socialPosts)
                {
                    return socialPosts.ToList();
                }
            }
        }

        /// <summary>
        /// Signs a profile in at the first free player index; the guide's sign-in closes. A profile
        /// already signed in stays as it is.
        /// </summary>
        public static ShellProfile SignIn(string gamertag, bool isLive = true, bool isChild = false, bool isPrivate = false)
        {
            ShellProfile profile;
            lock (profiles)
            {
                profile = profiles.FirstOrDefault(p => p.Gamertag == gamertag);
                if (profile != null)
                {
                    return profile;
                }

                var free = new[] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four }.Where(i => profiles.All(p => p.PlayerIndex != i)).ToList();
                if (free.Count == 0)
                {
                    throw new InvalidOperationException("Four profiles are signed in already");
                }

                profile = new ShellProfile(gamertag, free[0], isLive, isChild, isPrivate);
                profiles.Add(profile);
            }

            var dialog = signInDialog;
            signInDialog = null;
            if (dialog != null)
            {
                Close(dialog);
            }

            SignedInGamer.RaiseSignedIn(profile.Gamer);
            return profile;
        }

        /// <summary>
        /// The game's first update after its start: as on the console, each profile signed in
        /// before the start counts as newly signed in.
        /// </summary>
        public static void GameStarted()
        {
            foreach (var profile in Profiles)
            {
                SignedInGamer.RaiseSignedIn(profile.Gamer);
            }
        }

        public static void SignOut(string gamertag)
        {
            ShellProfile profile;
            lock (profiles)
            {
                profile = profiles.FirstOrDefault(p => p.Gamertag == gamertag);
                if (profile == null)
                {
                    return;
                }

                profiles.Remove(profile);
            }

            SignedInGamer.RaiseSignedOut(profile.Gamer);
        }

        /// <summary>
        /// The user says a phrase: the voice bar runs the active command with that phrase.
        /// </summary>
        public static void Say(string phrase)
        {
            Deployment.Current.Dispatcher.BeginInvoke(new Action(() => VuiBar.Current.Hear(phrase)));
        }

        public static void SetKinectConnected(bool connected)
        {
            Deployment.Current.Dispatcher.BeginInvoke(new Action(() => Kinect.DeviceStatus = connected ? KinectDeviceStatus.Connected : KinectDeviceStatus.NotConnected));
        }

        public static void SetInputModality(InputModality modality)
        {
            Deployment.Current.Dispatcher.BeginInvoke(new Action(() => Kinect.CurrentInputModality = modality));
        }

        internal static ShellProfile FindProfile(PlayerIndex playerIndex)
        {
            lock (profiles)
            {
                return profiles.FirstOrDefault(p => p.PlayerIndex == playerIndex);
            }
        }

        internal static bool IsSignedIn(ShellProfile profile)
        {
            lock (profiles)
            {
                return profiles.Contains(profile);
            }
        }

        /// <summary>
        /// The guide's sign-in: open until a profile signs in or the user cancels it.
        /// </summary>
        internal static void ShowSignIn()
        {
            if (signInDialog == null)
            {
                signInDialog = new ShellDialog("Sign in", "Choose a profile to sign in.", new[] { "Cancel" }, result => signInDialog = null);
                Open(signInDialog);
            }
        }

        internal static void Post(ShellSocialPost post)
        {
            lock (socialPosts)
            {
                socialPosts.Add(post);
            }
        }

        private static void ResetProfiles()
        {
            lock (profiles)
            {
                profiles.Clear();
            }

            lock (socialPosts)
            {
                socialPosts.Clear();
            }

            signInDialog = null;
        }
    }
}
