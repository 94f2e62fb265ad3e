/*
 * Records and checks a marker file in the application owner's user storage that shows the owner
 * has already been counted as a new ("born") user. Both methods read the owner from
 * SignedInGamersProvider, pass its player index to UserStorageService, and report back through a
 * callback.
 */
using System;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xbox.Samples.Video.Services.UserStorage;

namespace TalvaNor.Services.Logging
{
    public class LocalStorageMixpanelDataProvider : ILocalStorageMixpanelDataProvider
    {
        private const string BornEventFileName = "BornEventFile";

        [Inject]
        public IUserStorageService UserStorageService { get; set; }

        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        public void StoreBornEvent(Action<bool> callback)
        {
            // With no application owner nothing is stored and the callback is never invoked,
            // unlike BornEventExists, which answers false.
            if (SignedInGamersProvider.ApplicationOwnerUser != null)
            {
                var data = "True"; // any data to say user is born
                UserStorageService.SetFileData(BornEventFileName, (Microsoft.Xbox.Samples.Video.Common.SmoothPlayerIndex)SignedInGamersProvider.ApplicationOwnerUser.PlayerIndex, data, isSaved => { callback(isSaved); });
            }
        }

        public void BornEventExists(Action<bool> callback)
        {
            if (SignedInGamersProvider.ApplicationOwnerUser != null)
            {
                UserStorageService.GetFileData(BornEventFileName, (Microsoft.Xbox.Samples.Video.Common.SmoothPlayerIndex)SignedInGamersProvider.ApplicationOwnerUser.PlayerIndex,
                    data =>
                    {
                        // Any non-empty content counts as present, so the stored text itself is
                        // not checked; null or empty data reads as absent.
                        callback(!string.IsNullOrEmpty(data));
                    });
            }
            else
            {
                callback(false);
            }
        }
    }
}
