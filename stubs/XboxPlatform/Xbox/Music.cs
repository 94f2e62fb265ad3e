// Stands in for the console SDK's media services (Microsoft.Xbox.Media): the user's background
// music, which does not play here, and the media capabilities of the console.
namespace Microsoft.Xbox.Media
{
    public static class MusicPlayer
    {
        /// <summary>
        /// Pauses the user's background music while a video plays; none plays here.
        /// </summary>
        public static void Pause()
        {
        }

        /// <summary>
        /// Resumes the background music paused for a video.
        /// </summary>
        public static void Resume()
        {
        }
    }

    public static class MediaCapabilities
    {
        /// <summary>
        /// The console's optional media update (its extra codecs) counts as installed.
        /// </summary>
        public static bool IsOptionalMediaUpdateInstalled()
        {
            return true;
        }
    }
}
