/*
 * Messenger message carrying the page just shown; the navigation service sends it from its
 * Navigated handler, with null when the page is not an IRefAppNavigationItem.
 */
namespace Microsoft.Xbox.Samples.Video.Services.Messages
{
    using GalaSoft.MvvmLight.Messaging;
    using Microsoft.Xbox.Samples.Video.Services.Navigation;

    public class NavigatedMessage : MessageBase
    {
        public IRefAppNavigationItem RefAppNavigationItem { get; set; }

        public NavigatedMessage(IRefAppNavigationItem currentPage)
        {
            RefAppNavigationItem = currentPage;
        }
    }
}
