namespace Microsoft.Xbox.Samples.Video.Models
{
    /// <summary>
    /// An advertisement that the advertisement provider hands out.
    /// </summary>
    public class AdvertisementModel : CoreModel
    {
    }
}
