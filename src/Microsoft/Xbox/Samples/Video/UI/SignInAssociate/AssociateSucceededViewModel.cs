/*
 * Backs a modal dialog whose one command, Continue, sends a UserInitializedMessage; Back exits the
 * app instead of returning to a previous page.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Services.Messages;

namespace Microsoft.Xbox.Samples.Video.UI.SignInAssociate
{
    public class AssociateSucceededViewModel : CoreViewModel, IRefAppNavigationItem
    {
        public System.Windows.Input.ICommand ContinueCommand
        {
            // No CanExecute is given, so Continue is always enabled, and each read creates a new
            // command.
            get { return new RelayCommand(() => { MessengerInstance.Send(new UserInitializedMessage()); }); }
        }

        public override NavigationItemType LegendType
        {
            get { return NavigationItemType.ModalDialog; }
        }

        public override Services.Navigation.BackAction BackActionValue
        {
            get
            {
                return BackAction.ExitApp;
            }
        }


    }
}
