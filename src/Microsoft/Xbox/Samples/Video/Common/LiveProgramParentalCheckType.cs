/*
 * Chooses when parental checks apply to live programs: off, live only, or time-shifted.
 */
namespace Microsoft.Xbox.Samples.Video.Common
{
    public enum LiveProgramParentalCheckType
    {
        Off,
        LiveOnly,
        TimeShifted,
    }
}
