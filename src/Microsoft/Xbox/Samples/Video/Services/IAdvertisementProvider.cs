namespace Microsoft.Xbox.Samples.Video.Services
{
    using System;
    using Microsoft.Xbox.Samples.Video.Models;

    /// <summary>
    /// Provides advertisement for the app.
    /// </summary>
    public interface IAdvertisementProvider : ICacheDataProvider
    {
        /// <summary>
        /// Gets an advertisement by ad unit Id. The result, when found, will be passed to the given callback.
        /// </summary>
        /// <param name="adUnitId">The ad unit to fetch.</param>
        /// <param name="callback">The callback receiving the advertisement.</param>
        void GetAdvertisement(string adUnitId, Action<AdvertisementModel> callback);
    }
}
