// Stands in for the console's XAML runtime: the routed event arguments that say which input
// (controller or Kinect) and which user raised an event.
using Microsoft.Xbox.Input;

namespace System.Windows.Input
{
    public enum InputModality
    {
        Controller,
        Kinect
    }
}

namespace System.Windows
{
    public class InputModalityRoutedEventArgs : RoutedEventArgs
    {
        public InputModalityRoutedEventArgs(Input.InputModality inputModality, UserInformation userInformation)
        {
            this.InputModality = inputModality;
            this.UserInformation = userInformation;
        }

        public Input.InputModality InputModality { get; private set; }

        public UserInformation UserInformation { get; private set; }
    }
}
