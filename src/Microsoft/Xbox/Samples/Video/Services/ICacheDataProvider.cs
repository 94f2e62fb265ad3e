namespace Microsoft.Xbox.Samples.Video.Services
{
    /// <summary>
    /// A data provider that can be updated/cleared by the caching agent.
    /// </summary>
    public interface ICacheDataProvider
    {
        /// <summary>
        /// Updates the data provider.
        /// </summary>
        void Update();

        /// <summary>
        /// Clears the data provider.
        /// </summary>
        void Clear();

    }
}
