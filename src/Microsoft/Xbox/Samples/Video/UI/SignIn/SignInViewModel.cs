using GalaSoft.MvvmLight.Command;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;
using Microsoft.Xbox.Samples.Video.Services.XboxAuthorization;
using System.Windows.Input;

namespace Microsoft.Xbox.Samples.Video.UI.SignIn
{
    /// <summary>
    /// The view model for the Sign In Page.
    /// </summary>
    public class SignInViewModel : CoreViewModel
    {
        /// <summary>
        /// Gets or sets the authentication service
        /// </summary>
        [Inject]
        public IAuthenticationService AuthenticationService { get; set; }

        /// <summary>
        /// Override method to set data
        /// </summary>
        public override void OnDataSet()
        {
            base.OnDataSet();
        }

        /// <summary>
        /// gets or sets the gamertag service
        /// </summary>
        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        /// <summary>
        /// Gets the sign in command
        /// </summary>
        public ICommand SignInCommand
        {
            get
            {
                return new RelayCommand(this.SignInUser);
            }
        }

        void SignInUser()
        {
            // Opening sign-in while the system guide is showing is skipped; the command does
            // nothing in that case and gives no feedback.
            if (!NuiGuideHelper.GuideIsVisible())
            {
                this.SignedInGamersProvider.ShowSignIn();
            }
        }

        /// <summary>
        /// Gets the cancel signin command
        /// </summary>
        public ICommand CancelSignInCommand
        {
            get
            {
                // Cancelling only navigates back; it does not change any sign-in state.
                return new RelayCommand(() =>
                {
                    this.MessengerInstance.Send(new NavigateBackMessage());
                });
            }
        }

        /// <summary>
        /// Gets the back action value
        /// </summary>
        public override BackAction BackActionValue
        {
            get
            {
                // Overrides the deep-link check in the base class, so the B button does nothing on
                // this page even after a deep-linked launch.
                return BackAction.None;
            }
        }

        /// <summary>
        /// Gets the legend type
        /// </summary>
        public override NavigationItemType LegendType
        {
            get
            {
                // Selects the sign-in legend; CoreView reads this through its own LegendType
                // whenever a view model is set.
                return NavigationItemType.ModalDialog;
            }
        }
    }
}
