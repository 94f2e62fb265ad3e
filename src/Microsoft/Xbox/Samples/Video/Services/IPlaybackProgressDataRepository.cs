namespace Microsoft.Xbox.Samples.Video.Services
{
    using System;
    using Microsoft.Xbox.Samples.Video.Models;

    /// <summary>
    /// Local progress and completion state repository for video playbacks.
    /// </summary>
    public interface IPlaybackProgressDataRepository
    {
        /// <summary>
        /// Sets the last known progress position.
        /// </summary>
        /// <param name="program">The program to set the progress position.</param>
        /// <param name="position">The last known position.</param>
        void SetProgress(ProgramModel program, TimeSpan position);

        /// <summary>
        /// Removes the last known progress position.
        /// </summary>
        /// <param name="program">The program to remove the progress position.</param>
        void RemoveProgress(ProgramModel program);

        /// <summary>
        /// Gets the last known playback position.
        /// </summary>
        /// <param name="program">The program to get the last known playback position.</param>
        /// <returns>The last known playback position.</returns>
        TimeSpan GetProgress(ProgramModel program);

        /// <summary>
        /// Sets the last known completion state for the last video played.
        /// </summary>
        /// <param name="program">The media model to update..</param>
        void SetCompleted(ProgramModel program);

        /// <summary>
        /// Removes the last known completion state for the last video played.
        /// </summary>
        /// <param name="program">The program to remove the completed status.</param>
        void RemoveCompleted(ProgramModel program);

        /// <summary>
        /// Gets a value indicating whether the last played video was completed or not.
        /// </summary>
        /// <param name="program">The program to check for completion.</param>
        /// <returns>Whether the video was played to completion.</returns>
        bool GetCompleted(ProgramModel program);
    }
}
