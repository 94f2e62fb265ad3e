// Stands in for the console SDK's XAuth: an authorization token for the profile signed in at a
// player index, from the shell's profiles (XboxPlatform.ConsoleShell). An offline profile, or an
// empty player index, gets none. The answer comes on the dispatcher.
using System;
using System.Text;
using System.Windows;
using Microsoft.Xna.Framework;
using XboxPlatform;

namespace Microsoft.Xbox.Security.XAuth
{
    public sealed class XAuthToken
    {
        private readonly byte[] bytes;

        internal XAuthToken(long userId, byte[] bytes)
        {
            this.UserId = userId;
            this.bytes = bytes;
        }

        public long UserId { get; private set; }

        public byte[] GetBytes()
        {
            return (byte[])this.bytes.Clone();
        }
    }

    public class XAuthCompletedEventArgs : EventArgs
    {
        internal XAuthCompletedEventArgs(XAuthToken token)
        {
            this.Token = token;
        }

        /// <summary>
        /// Null when no token could be had.
        /// </summary>
        public XAuthToken Token { get; private set; }
    }

    public static class XAuthService
    {
        public static bool IsStarted { get; private set; }

        public static void Start(bool alwaysOn)
        {
            IsStarted = true;
        }

        public static void ReleaseTokens()
        {
        }
    }

    public sealed class XAuthTokenRequest
    {
        public event EventHandler<XAuthCompletedEventArgs> Completed;

        /// <summary>
        /// The token names the profile's user id, gamertag and the service it is for.
        /// </summary>
        public void GetTokenAsync(int playerIndex, Uri urn)
        {
            var profile = ConsoleShell.FindProfile((PlayerIndex)playerIndex);
            var token = profile == null || !profile.IsLive
                ? null
                : new XAuthToken(profile.Xuid, Encoding.UTF8.GetBytes(string.Format("<token xuid=\"{0}\" gamertag=\"{1}\" audience=\"{2}\" />", profile.Xuid, profile.Gamertag, urn)));
            Deployment.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.Completed != null)
                {
                    this.Completed(this, new XAuthCompletedEventArgs(token));
                }
            }));
        }
    }
}
