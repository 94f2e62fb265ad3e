/*
 * Declares a store of authenticated users keyed by gamer tag, with add, remove, lookup and listing
 * of tags, plus a current gamer tag, an engaged user index and a current user.
 */
using System.Collections.Generic;

namespace Microsoft.Xbox.Samples.Video.Common.Authentication
{
    public interface IAuthenticatedUserRepository
    {
        int EngagedUserIndex { get; set; }

        string CurrentlyAuthenticatedUserGamerTag { get; set; }

        void AddAuthenticatedUser(string gamerTag, IAuthenticatedUser authenticatedUser);

        void RemoveAuthenticatedUser(string gamerTag);

        IAuthenticatedUser GetAuthenticatedUserByGamerTag(string gamerTag);

        List<string> AuthenticatedUserGamerTags();

        /// <summary>
        /// Read-only here, unlike the settable current gamer tag and engaged user index.
        /// </summary>
        IAuthenticatedUser AuthenticatedUser { get; }
    }
}
