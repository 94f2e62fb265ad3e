/*
 * Lists button sets for error handling, from exit only up to retry, home and exit.
 */
namespace Microsoft.Xbox.Samples.Video.Common.Exceptions
{
    public enum ErrorOptions
    {
        ExitButton,
        HomeOrExitButton,
        RetryHomeOrExitButton
    }
}
