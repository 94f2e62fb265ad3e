/*
 * Holds what an error report carries: a title, a message, the ErrorOptions offered and an optional
 * action to run before a retry, all as freely settable properties.
 */
using System;

namespace Microsoft.Xbox.Samples.Video.Common.Exceptions
{
    public class ErrorData
    {
        private ErrorOptions errorOptionsProvided;

        public string Title { get; set; }
        public string Message { get; set; }

        public ErrorOptions ErrorOptionsProvided
        {
            get { return errorOptionsProvided; }
            set { errorOptionsProvided = value; }
        }

        public Action OnRetryPreAction { get; set; }
    }
}
