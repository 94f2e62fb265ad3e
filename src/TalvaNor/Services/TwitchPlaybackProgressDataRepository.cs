/*
 * Implements the playback progress repository without any storage: setters and removers do
 * nothing, GetProgress always returns zero and GetCompleted always returns false, so every program
 * reads as unstarted and not completed.
 */
namespace TalvaNor.Services
{
    using System;
    using Microsoft.Xbox.Samples.Video.Models;
    using Microsoft.Xbox.Samples.Video.Services;

    public class TwitchPlaybackProgressDataRepository : IPlaybackProgressDataRepository
    {
        public void SetProgress(ProgramModel program, TimeSpan position)
        {
        }

        public void RemoveProgress(ProgramModel program)
        {
        }

        public TimeSpan GetProgress(ProgramModel program)
        {
            return TimeSpan.Zero;
        }

        public void SetCompleted(ProgramModel program)
        {
        }

        public void RemoveCompleted(ProgramModel program)
        {
        }

        public bool GetCompleted(ProgramModel program)
        {
            return false;
        }
    }
}
