// Stands in for the content provider's account-link service: it links a console user (known by
// the token the console issued for it) to a provider account given a user name and password,
// and hands a linked user an app token. Links last as long as the service.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Xbox.Samples.Video.Services
{
    public class AuthenticationProvider : IAuthenticationProvider
    {
        private readonly Dictionary<string, string> linkedAccounts = new Dictionary<string, string>();

        public void AssociateUser(byte[] samlToken, string userName, string password, Action<bool, string> callback)
        {
            if (samlToken == null || string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                callback(false, "The user name or password is missing.");
                return;
            }

            lock (this.linkedAccounts)
            {
                this.linkedAccounts[Convert.ToBase64String(samlToken)] = userName;
            }

            callback(true, userName);
        }

        /// <summary>
        /// The app token stands for the linked account and the console user; an unlinked user gets
        /// none.
        /// </summary>
        public void GetAppToken(byte[] samlToken, Action<bool, string> callback)
        {
            string userName = null;
            var key = samlToken == null ? null : Convert.ToBase64String(samlToken);
            lock (this.linkedAccounts)
            {
                if (key == null || !this.linkedAccounts.TryGetValue(key, out userName))
                {
                    userName = null;
                }
            }

            if (userName == null)
            {
                callback(false, null);
                return;
            }

            using (var sha1 = SHA1.Create())
            {
                callback(true, Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(userName + ":" + key))));
            }
        }
    }
}
