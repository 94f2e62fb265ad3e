// Stands in for the console's XAML runtime and console SDK input: keys, the focus manager and
// the gamepad events that the shell raises on the focused element (in System.Windows, where the
// project's code finds them).
namespace System.Windows.Input
{
    /// <summary>
    /// This stub defines only these keys, while the Silverlight Key enumeration also has letters,
    /// digits and function keys.
    /// </summary>
    public enum Key
    {
        None,
        Back,
        Tab,
        Enter,
        Shift,
        Ctrl,
        Alt,
        Escape,
        Space,
        PageUp,
        PageDown,
        End,
        Home,
        Left,
        Up,
        Right,
        Down,
        Delete,
        Unknown
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public sealed class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs(Key key)
        {
            this.Key = key;
        }

        public Key Key { get; private set; }

        public bool Handled { get; set; }
    }

    public static class FocusManager
    {
        internal static UIElement FocusedElement { get; set; }

        public static object GetFocusedElement()
        {
            return FocusedElement;
        }

        /// <summary>
        /// Moves focus, raising LostFocus on the old element and GotFocus on the new one.
        /// </summary>
        internal static void SetFocus(UIElement element)
        {
            var old = FocusedElement;
            if (old == element)
            {
                return;
            }

            FocusedElement = element;
            if (old != null)
            {
                old.RaiseFocusChange(false);
            }

            if (element != null && FocusedElement == element)
            {
                element.RaiseFocusChange(true);
            }
        }
    }
}

namespace System.Windows
{
    public enum GamePadButton
    {
        A,
        B,
        X,
        Y,
        Up,
        Down,
        Left,
        Right,
        LeftShoulder,
        RightShoulder,
        Back,
        Start,
        LeftTrigger,
        RightTrigger,
        LeftStick,
        RightStick,
        BigButton
    }

    public enum GamePadSide
    {
        Left,
        Right
    }

    public class GamePadButtonEventArgs : RoutedEventArgs
    {
        public GamePadButtonEventArgs(GamePadButton button)
        {
            this.Button = button;
        }

        public GamePadButton Button { get; private set; }

        public bool Handled { get; set; }
    }

    public class GamePadThumbStickMovedEventArgs : RoutedEventArgs
    {
        public GamePadThumbStickMovedEventArgs(GamePadSide side, double xPosition, double yPosition)
        {
            this.Side = side;
            this.XPosition = xPosition;
            this.YPosition = yPosition;
        }

        public GamePadSide Side { get; private set; }

        public double XPosition { get; private set; }

        public double YPosition { get; private set; }

        public bool Handled { get; set; }
    }
}
