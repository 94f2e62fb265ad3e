/*
 * Backs a modal authentication dialog whose IsAuthenticating flag turns on when data is set and
 * off at the next navigation. A NavigatingMessage handler turns it off and unregisters itself
 * after its first call. Back exits the app, and FullAvatarUri builds the owner's avatar address
 * from a settings template.
 */
using System.Globalization;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Services.XboxAuthorization;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;

namespace Microsoft.Xbox.Samples.Video.UI.Authentication
{
    public class AuthenticationViewModel : CoreViewModel
    {
        private bool isAuthenticating;

        [Inject]
        public IAuthenticationService AuthenticationService { get; set; }

        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }
        public override BackAction BackActionValue
        {
            get
            {
                return BackAction.ExitApp;
            }
        }

        public override void OnDataSet()
        {
            IsAuthenticating = true;
            // The true argument also delivers messages derived from NavigatingMessage, and this
            // registration repeats on each OnDataSet.
            MessengerInstance.Register<NavigatingMessage>(this, true, OnNavigating);
            base.OnDataSet();
        }

        private void OnNavigating(NavigatingMessage obj)
        {
            IsAuthenticating = false;
            // Unregistering keeps later navigations from reaching this handler until OnDataSet
            // registers again.
            MessengerInstance.Unregister<NavigatingMessage>(this, OnNavigating);
        }

        public bool IsAuthenticating
        {
            get { return isAuthenticating; }
            set { isAuthenticating = value; RaisePropertyChanged("IsAuthenticating"); }
        }

        public System.Uri FullAvatarUri
        {
            get
            {
                // The gamertag is formatted with invariant culture, and the Uri constructor throws
                // if the result is not a valid absolute URI.
                var avatarUrl = string.Format(CultureInfo.InvariantCulture, Common.Settings.FullAvatarUrlTemplate, SignedInGamersProvider.ApplicationOwnerUser.Gamertag);
                return new System.Uri(avatarUrl);
            }
        }

        public override NavigationItemType LegendType
        {
            get
            {
                return NavigationItemType.ModalDialog;
            }
        }
    }
}
