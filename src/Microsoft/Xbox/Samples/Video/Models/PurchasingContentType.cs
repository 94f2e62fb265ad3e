namespace Microsoft.Xbox.Samples.Video.Models
{
    /// <summary>
    /// Content purchasing type.
    /// </summary>
    public enum PurchasingContentType
    {
        /// <summary>
        /// Content that needs purchasing.
        /// </summary>
        PurchasablePremiumContent,

        /// <summary>
        /// Subscription based content.
        /// </summary>
        ContentUnderSubscription
    }
}
