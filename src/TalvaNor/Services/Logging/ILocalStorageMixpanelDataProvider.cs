namespace TalvaNor.Services.Logging
{
    using System;

    /// <summary>
    /// Provides access to local storage through mixpanel.
    /// </summary>
    public interface ILocalStorageMixpanelDataProvider
    {
        /// <summary>
        /// Stores the born event if it hasn't already been stored.
        /// </summary>
        /// <param name="callback">Lets the caller know if the store was successful or not.</param>
        void StoreBornEvent(Action<bool> callback);

        /// <summary>
        /// Tells the user if a born event exists.
        /// </summary>
        /// <param name="callback">The status of a born event's existence.</param>
        void BornEventExists(Action<bool> callback);
    }
}
