/*
 * A messenger payload carrying startup initialization parameters as string key/value pairs and the
 * engaged user's index.
 */
namespace Microsoft.Xbox.Samples.Video.Services.Messages
{
    #region

    using System.Collections.Generic;
    using GalaSoft.MvvmLight.Messaging;

    #endregion

    public class ApplicationStartupMessage : MessageBase
    {
        public IDictionary<string, string> InitializationParameters { get; set; }

        public int EngagedUserIndex { get; set; }
    }
}
