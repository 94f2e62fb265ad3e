// Stands in for the console SDK: the screen edge zone that a swipe starts from.
namespace Microsoft.Xbox.Controls
{
    public enum SwipeActivationZone
    {
        None,
        Left,
        Right,
        Top,
        Bottom
    }
}
