// Stands in for the console's XAML runtime: the arguments of a routed failure event (an image
// or media that failed to open), in System.Windows as the runtime has them.
namespace System.Windows
{
    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
        public Exception ErrorException { get; internal set; }
    }
}
