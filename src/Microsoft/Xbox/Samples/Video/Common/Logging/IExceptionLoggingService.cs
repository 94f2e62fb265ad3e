/*
 * Reports an exception, plus extra message text, through a single logging method.
 */
using System;

namespace Microsoft.Xbox.Samples.Video.Common.Logging
{
    public interface IExceptionLoggingService
    {
        void LogExceptionToAirbrake(Exception exception, string extraMessage);
    }
}
