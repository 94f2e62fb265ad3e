/*
 * Describes a signed-in user: a numeric user id, app token, gamer tag, player index and an owner
 * flag, all settable.
 */
namespace Microsoft.Xbox.Samples.Video.Common.Authentication
{
    public interface IAuthenticatedUser
    {
        long XboxUserId { get; set; }
        string AppToken { get; set; }
        bool IsApplicationOwnerUser { get; set; }
        string GamerTag { get; set; }
        int PlayerIndex { get; set; }
    }
}
