// Stands in for the ad service: it has no ads, so no advertisement is ever handed out and there
// is nothing to update or clear.
using System;
using Microsoft.Xbox.Samples.Video.Models;

namespace Microsoft.Xbox.Samples.Video.Services
{
    public class AdvertisementProvider : IAdvertisementProvider
    {
        public void GetAdvertisement(string adUnitId, Action<AdvertisementModel> callback)
        {
        }

        public void Update()
        {
        }

        public void Clear()
        {
        }
    }
}
