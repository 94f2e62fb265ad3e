/*
 * Defines callback-based retrieval of a channel's playlist URL and its token as strings.
 */
namespace TalvaNor.Services.API
{
    using System;

    public interface ITwitchVideoService
    {
        void GetPlayListUrl(string channel, Action<string> callback);

        void GetToken(string channel, Action<string> callback);
    }
}
