namespace Microsoft.Xbox.Samples.Video.Services.XboxAuthorization
{
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Xbox.Samples.Video.Common.Authentication;

    /// <summary>
    /// Keeps the authenticated users by gamer tag. The current user is the one named by
    /// CurrentlyAuthenticatedUserGamerTag, else the one at the engaged player index, else the
    /// first one added. Web requests read it from background threads.
    /// </summary>
    public class AuthenticatedUserRepository : IAuthenticatedUserRepository
    {
        private readonly List<KeyValuePair<string, IAuthenticatedUser>> users = new List<KeyValuePair<string, IAuthenticatedUser>>();

        public int EngagedUserIndex { get; set; }

        public string CurrentlyAuthenticatedUserGamerTag { get; set; }

        public void AddAuthenticatedUser(string gamerTag, IAuthenticatedUser authenticatedUser)
        {
            lock (this.users)
            {
                // A gamer authenticated again keeps its place, so the current user does not change.
                var index = this.users.FindIndex(u => u.Key == gamerTag);
                var entry = new KeyValuePair<string, IAuthenticatedUser>(gamerTag, authenticatedUser);
                if (index < 0)
                {
                    this.users.Add(entry);
                }
                else
                {
                    this.users[index] = entry;
                }
            }
        }

        public void RemoveAuthenticatedUser(string gamerTag)
        {
            lock (this.users)
            {
                this.users.RemoveAll(u => u.Key == gamerTag);
            }
        }

        public IAuthenticatedUser GetAuthenticatedUserByGamerTag(string gamerTag)
        {
            lock (this.users)
            {
                return this.users.Where(u => u.Key == gamerTag).Select(u => u.Value).FirstOrDefault();
            }
        }

        public List<string> AuthenticatedUserGamerTags()
        {
            lock (this.users)
            {
                return this.users.Select(u => u.Key).ToList();
            }
        }

        public IAuthenticatedUser AuthenticatedUser
        {
            get
            {
                lock (this.users)
                {
                    return this.GetAuthenticatedUserByGamerTag(this.CurrentlyAuthenticatedUserGamerTag)
                        ?? this.users.Select(u => u.Value).FirstOrDefault(u => u.PlayerIndex == this.EngagedUserIndex)
                        ?? this.users.Select(u => u.Value).FirstOrDefault();
                }
            }
        }
    }
}
