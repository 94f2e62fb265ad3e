namespace TalvaNor.UI.Pivots
{
    /// <summary>
    /// In a scenario in which an object sees an instance that implements this element, the object may or may not return the instance based on whether or not we need to.
    /// </summary>
    public interface IShouldBeAVisibleElement
    {
        /// <summary>
        /// Fetches a value indicating whether or not the requesting element should consider this one.
        /// </summary>
        bool ShouldBeVisible { get; }
    }
}
