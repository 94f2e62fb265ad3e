/*
 * Event data carrying one signed-in gamer, set by the code raising it.
 */
using System;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;

namespace Microsoft.Xbox.Samples.Video.Services
{
    public class UserSettingsAvailableEventArgs : EventArgs
    {
        public ISignedInGamer Gamer { get; set; }
    }
}
