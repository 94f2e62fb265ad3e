namespace Microsoft.Xbox.Samples.Video.Services
{
    /// <summary>
    /// Marks a service that the application keeps one instance of.
    /// </summary>
    public interface ISingleton
    {
    }
}
