// Stands in for the console SDK's Kinect input: the sensor is absent and the input modality is
// the controller unless the shell stand-in switches it.
using System;

namespace Microsoft.Xbox.Input
{
    public enum InputModality
    {
        Controller,
        Kinect,

        /// <summary>
        /// Kinect gestures: the same modality as Kinect.
        /// </summary>
        Gesture = Kinect
    }

    public enum KinectDeviceStatus
    {
        NotConnected,
        Connected
    }

    public class UserInformation
    {
        public int TrackingId { get; internal set; }

        public int PlayerIndex { get; internal set; }
    }

    public class InputModalityChangedEventArgs : EventArgs
    {
        public InputModality InputModality { get; internal set; }
    }

    public class KinectDeviceStatusChangedEventArgs : EventArgs
    {
        public KinectDeviceStatus DeviceStatus { get; internal set; }
    }

    public class KinectUserIdentificationUpdateEventArgs : EventArgs
    {
        public UserInformation UserInformation { get; internal set; }
    }

    public static class Kinect
    {
        private static InputModality currentInputModality = InputModality.Controller;
        private static KinectDeviceStatus deviceStatus = KinectDeviceStatus.NotConnected;

        static Kinect()
        {
            EngagedUserInformation = new UserInformation { TrackingId = 0, PlayerIndex = 254 };
        }

        public static event EventHandler<InputModalityChangedEventArgs> InputModalityChanged;

        public static event EventHandler<KinectDeviceStatusChangedEventArgs> DeviceStatusChanged;

        public static event EventHandler<KinectUserIdentificationUpdateEventArgs> UserIdentificationUpdate;

        public static InputModality CurrentInputModality
        {
            get
            {
                return currentInputModality;
            }

            set
            {
                if (currentInputModality != value)
                {
                    currentInputModality = value;
                    if (InputModalityChanged != null)
                    {
                        InputModalityChanged(null, new InputModalityChangedEventArgs { InputModality = value });
                    }
                }
            }
        }

        public static KinectDeviceStatus DeviceStatus
        {
            get
            {
                return deviceStatus;
            }

            set
            {
                if (deviceStatus != value)
                {
                    deviceStatus = value;
                    if (DeviceStatusChanged != null)
                    {
                        DeviceStatusChanged(null, new KinectDeviceStatusChangedEventArgs { DeviceStatus = value });
                    }
                }
            }
        }

        /// <summary>
        /// The user the sensor is engaged with; player index 254 means none.
        /// </summary>
        public static UserInformation EngagedUserInformation { get; private set; }

        public static void IdentifyUser(int trackingId, int playerIndex)
        {
            EngagedUserInformation = new UserInformation { TrackingId = trackingId, PlayerIndex = playerIndex };
            if (UserIdentificationUpdate != null)
            {
                UserIdentificationUpdate(null, new KinectUserIdentificationUpdateEventArgs { UserInformation = EngagedUserInformation });
            }
        }
    }
}
