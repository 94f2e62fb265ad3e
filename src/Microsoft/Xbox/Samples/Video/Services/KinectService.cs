/*
 * Reports Kinect readiness from the device status and, between StartService and StopService,
 * forwards each device status change as a KinectDeviceStatusChangedMessage on the default MVVM
 * Light messenger.
 */
namespace Microsoft.Xbox.Samples.Video.Services
{
    using Microsoft.Xbox.Input;
    using Microsoft.Xbox.Samples.Video.Services.Messages;

    // Kinect service.
    public class KinectService : IKinectService, IAppService
    {
        public bool IsKinectReady
        {
            get
            {
                // Any status other than Connected reports not ready.
                return Kinect.DeviceStatus == KinectDeviceStatus.Connected;
            }
        }

        public void StartService()
        {
            // Each call adds the static handler again, so two starts without a stop send two
            // messages per change.
            Kinect.DeviceStatusChanged += KinectDeviceStatusChanged;
        }

        private static void KinectDeviceStatusChanged(object sender, KinectDeviceStatusChangedEventArgs e)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new KinectDeviceStatusChangedMessage());
        }

        public void StopService()
        {
            Kinect.DeviceStatusChanged -= KinectDeviceStatusChanged;
        }
    }
}
