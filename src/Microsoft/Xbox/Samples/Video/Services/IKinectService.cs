/*
 * Reports whether the Kinect sensor currently counts as ready for use.
 */
namespace Microsoft.Xbox.Samples.Video.Services
{
    // Kinect service interface.
    public interface IKinectService
    {
        bool IsKinectReady { get; }
    }
}
