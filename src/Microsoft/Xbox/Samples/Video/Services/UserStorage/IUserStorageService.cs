namespace Microsoft.Xbox.Samples.Video.Services.UserStorage
{
    using System;
    using Microsoft.Xbox.Samples.Video.Common;

    /// <summary>
    /// A service to enable storing and retrieving videoIndexes.
    /// </summary>
    public interface IUserStorageService
    {
        /// <summary>
        /// Sets a block of data using the given key on the user's storage container.
        /// </summary>
        /// <param name="isolatedStorageFileKey">The key used.</param>
        /// <param name="playerIndex">The player's index.</param>
        /// <param name="data">The data.</param>
        /// <param name="callback">Whether or not it succeeded.</param>
        void SetFileData(string isolatedStorageFileKey, SmoothPlayerIndex playerIndex, string data, Action<bool> callback);

        /// <summary>
        /// Gets the associated data for the given key.
        /// </summary>
        /// <param name="isolatedStorageFileKey">The key used for the user's storage container.</param>
        /// <param name="playerIndex">The player's index.</param>
        /// <param name="callback">The block of data.</param>
        void GetFileData(string isolatedStorageFileKey, SmoothPlayerIndex playerIndex, Action<string> callback);

        /// <summary>
        /// Deletes the given key and associated block of data.
        /// </summary>
        /// <param name="isolatedStorageFileKey">The key used for the user's storage container.</param>
        /// <param name="playerIndex">The player's index.</param>
        /// <param name="callback">Whether or not it succeeded.</param>
        void DeleteFileData(string isolatedStorageFileKey, SmoothPlayerIndex playerIndex, Action<bool> callback);

        /// <summary>
        /// Checks that this app's container for the given player index is still valid since an expired can become invalid.
        /// </summary>
        /// <param name="playerIndex">The player's index of interest</param>
        /// <param name="callback">Callback once it has been validated (invalid containers will be created).</param>
        void ValidateContainer(SmoothPlayerIndex playerIndex, Action callback);
    }
}
