/*
 * Keeps per-gamer Twitch settings in memory and in per-player user storage. Gamers signed in to
 * Xbox Live are loaded when the service starts and when a sign-in message arrives. Each load reads
 * the stored text asynchronously, deserializes it or falls back to an empty model, adds it to the
 * dictionary keyed by gamertag, and raises UserSettingsAvailable. The settings properties read and
 * write only the first dictionary entry, and each write serializes that user back to storage if
 * the gamer is still signed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Logging;
using Microsoft.Xbox.Samples.Video.Common.Serialization;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xbox.Samples.Video.Services.UserStorage;

// ReSharper disable once CheckNamespace
namespace TalvaNor.Services
{
    public class LocalStorageUserSettingsDataRepository : IUserSettingsDataRepository, IAppService
    {
        /// <summary>
        /// The same file name is used for every gamer; storage is told apart by the gamer's player
        /// index.
        /// </summary>
        private const string UserStorageFileName = "UserStorageFileName";

        /// <summary>
        /// Whichever entry the dictionary enumerates first; ElementAt throws when the dictionary is
        /// empty, so each caller checks Count first.
        /// </summary>
        private TwitchUserModel User
        {
            get
            {
                return users.ElementAt(0).Value;
            }
        }

        [Inject]
        public IUserStorageService UserStorageService { get; set; }

        [Inject]
        public ISerialization Serialization { get; set; }

        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        /// <summary>
        /// Only the add inside the load callback takes this lock; the other reads and writes of
        /// users do not.
        /// </summary>
        private object sync = new object();

        private readonly Dictionary<string, TwitchUserModel> users = new Dictionary<string, TwitchUserModel>();

        /// <summary>
        /// Handlers are registered before the current gamers are loaded; a gamer reached by both
        /// paths is added once because of the key checks in AddUserToUsersCollection.
        /// </summary>
        public void StartService()
        {
            // Listen for live events for when a user signs in/out
            Messenger.Default.Register<XboxLiveUserSignedInMessage>(this, OnXboxLiveUserSignedIn);
            Messenger.Default.Register<XboxLiveUserSignedOutMessage>(this, OnXboxLiveUserSignedOut);

            // Load from storage for current signed in gamers
            var signedInGamers = SignedInGamersProvider.SignedInGamers;
            foreach(var signedInGamer in signedInGamers)
            {
                if(signedInGamer.IsSignedInToLive)
                {
                    AddUserToUsersCollection(signedInGamer.Gamertag);
                }
            }
        }

        private void OnXboxLiveUserSignedIn(XboxLiveUserSignedInMessage obj)
        {
            // The message's gamertag is resolved again, and the message is ignored when no
            // signed-in gamer has that tag or the gamer is not on Live.
            var signedInGamer = SignedInGamersProvider.GetSignedInGamer(obj.GamerTag);
            if(signedInGamer != null && signedInGamer.IsSignedInToLive)
            {
                AddUserToUsersCollection(obj.GamerTag);
            }
        }

        /// <summary>
        /// Loading is asynchronous, so a second call for the same gamertag before the first load
        /// finishes passes this check too; that later load then leaves what the first one added.
        /// </summary>
        private void AddUserToUsersCollection(string gamerTag)
        {
            // Only add to the dictionary if it does not already contain the key
            if(!users.ContainsKey(gamerTag))
            {
                var gamer = SignedInGamersProvider.GetSignedInGamer(gamerTag);

                if(gamer != null)
                {
                    // The player index selects which player's storage is read; the callback runs
                    // later, once the data arrives.
                    UserStorageService.GetFileData(UserStorageFileName, (SmoothPlayerIndex)gamer.PlayerIndex, (data) =>
                    {
                        TwitchUserModel newUser;
                        try
                        {
                            
                            // Empty data means nothing is stored yet, so a default model is used;
                            // unreadable data is logged and also replaced by a default, and the
                            // stored text stays until a setting is next saved.
                            newUser = string.IsNullOrEmpty(data)
                                      ? TwitchUserModel.NewEmpty(gamerTag)
                                      : Serialization.Deserialize<TwitchUserModel>(data);
                        }
                        catch(Exception e)
                        {
                            Logger.Log(e, "Could not deserialize:\n" + data);
                            newUser = TwitchUserModel.NewEmpty(gamerTag);
                        }

                        // The stored model may name an earlier gamertag; the settings are kept
                        // under the gamertag that was asked for.
                        newUser.GamerTag = gamerTag;

                        lock (sync)
                        {
                            // The second of two overlapping loads for the same gamertag stops
                            // here, so the first loaded model is kept and the event is raised once
                            // per gamertag.
                            if(users.ContainsKey(newUser.GamerTag))
                            {
                                return;
                            }
                            users.Add(newUser.GamerTag, newUser);
                        }

                        // Raised outside the lock, on whatever thread runs the storage callback.
                        InvokeUserSettingsAvailable(new UserSettingsAvailableEventArgs { Gamer = gamer });
                    });
                }
            }
        }

        /// <summary>
        /// Signing out does nothing here: the gamer's entry stays in the dictionary.
        /// </summary>
        private void OnXboxLiveUserSignedOut(XboxLiveUserSignedOutMessage obj)
        {
        }

        public void StopService()
        {
            // Stop listening for live events for when a user signs in/out
            Messenger.Default.Unregister<XboxLiveUserSignedInMessage>(this, OnXboxLiveUserSignedIn);
            Messenger.Default.Unregister<XboxLiveUserSignedOutMessage>(this, OnXboxLiveUserSignedOut);
        }

        public string ClosedCaptionLanguage
        {
            get
            {
                // With no users loaded, the getter returns null and the setter below does nothing.
                if(users.Count > 0)
                {
                    return User.ClosedCaptionLanguage;
                }
                return null;
            }
            set
            {
                if(users.Count > 0)
                {
                    User.ClosedCaptionLanguage = value;
                    PersistUserDataToService(User.GamerTag);
                }
            }
        }

        public bool SendUsageData
        {
            get
            {
                return users.Count > 0 ? User.SendUsageData : false;
            }
            set
            {
                if(users.Count > 0)
                {
                    User.SendUsageData = value;
                    PersistUserDataToService(User.GamerTag);
                }
            }
        }

        public bool PromptedUserForUsageData
        {
            get
            {
                return users.Count > 0 ? User.PromptedUserForUsageData : false;
            }
            set
            {
                if(users.Count > 0)
                {
                    User.PromptedUserForUsageData = value;
                    PersistUserDataToService(User.GamerTag);
                }
            }
        }

        public event EventHandler<UserSettingsAvailableEventArgs> UserSettingsAvailable;

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the null check
        /// and the call cannot cause a null reference.
        /// </summary>
        private void InvokeUserSettingsAvailable(UserSettingsAvailableEventArgs e)
        {
            EventHandler<UserSettingsAvailableEventArgs> handler = UserSettingsAvailable;
            if(handler != null)
            {
                handler(this, e);
            }
        }

        private void PersistUserDataToService(string gamerTag)
        {
            // Searching the pairs yields a default pair with a null Value when the gamertag is
            // absent.
            var user = users.SingleOrDefault(u => u.Key == gamerTag);

            // Return if the user is not found
            if (user.Value == null)
            {
                return;
            }

            var signedInUser = SignedInGamersProvider.GetSignedInGamer(gamerTag);

            // Don't store data if user is not logged in
            if(signedInUser != null)
            {
                string json = Serialization.Serialize(user.Value);
                // The save result passed to the callback is ignored.
                UserStorageService.SetFileData(UserStorageFileName, (SmoothPlayerIndex)signedInUser.PlayerIndex, json, (b) =>
                    {
                    });
            }
        }

        public bool GetNotifiedPresenceSharingForGamer(string gamerTag)
        {
            // Unknown gamertags count as not yet notified.
            return users.ContainsKey(gamerTag) && users[gamerTag].NotifiedPresenceSharing;
        }
        
        public void SetNotifiedPresenceSharingForGamer(string gamerTag)
        {
            TwitchUserModel twitchUser;
            // Does nothing for a gamertag with no loaded settings; otherwise the flag is set and
            // saved.
            if (users.TryGetValue(gamerTag, out twitchUser))
            {
                twitchUser = users[gamerTag];
                twitchUser.NotifiedPresenceSharing = true;
                PersistUserDataToService(gamerTag);
            }
        }
    }
}
