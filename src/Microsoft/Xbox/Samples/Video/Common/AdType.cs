/*
 * Lists three ad modes; Off, the first member, is the default value.
 */
namespace Microsoft.Xbox.Samples.Video.Common
{
    public enum AdType
    {
        Off,
        Progressive,
        Smooth,
    }
}
