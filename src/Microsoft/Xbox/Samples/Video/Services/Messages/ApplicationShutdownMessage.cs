using GalaSoft.MvvmLight.Messaging;

namespace Microsoft.Xbox.Samples.Video.Services.Messages
{
    /// <summary>
    /// An external service that uses the common library can send a message to the Twitch title, telling it to shut down.
    /// </summary>
    public class ApplicationShutdownMessage : MessageBase
    {
        /// <summary>
        /// Carries whether the user should be asked to confirm before the application exits.
        /// </summary>
        public ApplicationShutdownMessage(bool promptUserOnExit)
        {
            PromptUserOnExit = promptUserOnExit;
        }

        public bool PromptUserOnExit { get; private set; }
    }
}
