/*
 * Sends a Mixpanel born event when the app owner changes, but only if a user is authenticated and
 * local storage reports no born record yet. The work runs as a chain of callbacks: check storage,
 * store the record, then send. SendBorn is called only after the store reports a successful save.
 * StartService must run, with the injected members already set, before any owner-change message
 * reaches this instance.
 */
#region

using Microsoft.Xbox.Samples.Video.Common.Authentication;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Services;
using TalvaNor.Services.Messages;

#endregion

namespace TalvaNor.Services.Logging
{
    public class AppBornEventPublisher : IAppService
    {
        #region Services

        [Inject]
        public GalaSoft.MvvmLight.Messaging.IMessenger Messenger { get; set; }

        [Inject]
        public IAuthenticatedUserRepository AuthenticatedUserRepository { get; set; }

        [Inject]
        public IMixpanelEventFactory MixpanelEventFactory { get; set; }

        [Inject]
        public ILocalStorageMixpanelDataProvider LocalStorageMixpanelDataProvider { get; set; }

        #endregion

        /// <summary>
        /// Starts service.
        /// </summary>
        public void StartService()
        {
            Messenger.Register<AppOwnerChangedMessage>(this, this.OnAppOwnerChangedMessage);
        }

        /// <summary>
        /// Stops service.
        /// </summary>
        public void StopService()
        {
            // Pass the same handler that was given to Register so this instance stops receiving
            // owner-change messages.
            Messenger.Unregister<AppOwnerChangedMessage>(this, this.OnAppOwnerChangedMessage);
        }

        private void OnAppOwnerChangedMessage(AppOwnerChangedMessage msg)
        {
            this.TryToLogBorn();
        }

        /// <summary>
        /// Try to log born event.
        /// Log once per console, straight after installation.
        /// </summary>
        private void TryToLogBorn()
        {
            // With no authenticated user the method returns without touching storage, so a later
            // owner change can try again.
            if (this.AuthenticatedUserRepository.AuthenticatedUser == null)
            {
                return;
            }

            LocalStorageMixpanelDataProvider.BornEventExists(
                doesItExist =>
                {
                    if (!doesItExist)
                    {
                        // The record is stored before the event is sent, so a failed save sends
                        // nothing.
                        LocalStorageMixpanelDataProvider.StoreBornEvent(
                            isSaved =>
                            {
                                if (isSaved)
                                {
                                    MixpanelEventFactory.SendBorn();
                                }
                            });
                    }
                });
        }
    }
}
