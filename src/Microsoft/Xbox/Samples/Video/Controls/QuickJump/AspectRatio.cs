/*
 * Classifies a picture shape as 16:9, 4:3, another ratio, or unknown.
 */
namespace Microsoft.Xbox.Samples.Video.Controls.QuickJump
{
    public enum AspectRatio
    {
        SixteenByNine,
        FourByThree,
        Other,
        Unknown
    }
}
