/*
 * Carries error details through the MVVM Light messenger so a receiver can show an error page.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Microsoft.Xbox.Samples.Video.Common.Exceptions
{
    public class NavigateToErrorMessage : MessageBase
    {
        public NavigateToErrorMessage(ErrorData data)
        {
            this.Data = data;
        }

        public ErrorData Data { get; set; }
    }
}
