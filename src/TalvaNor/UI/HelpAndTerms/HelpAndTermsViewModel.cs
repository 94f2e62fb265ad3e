/*
 * Provides an OK command that sends a default NavigateBackMessage through the messenger; each read
 * of the property builds a new RelayCommand.
 */
namespace TalvaNor.UI.HelpAndTerms
{
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using Microsoft.Xbox.Samples.Video.Services.Messages;
    using Microsoft.Xbox.Samples.Video.UI;

    public class HelpAndTermsViewModel : CoreViewModel
	{
		public ICommand OkCommand
		{
			get
			{
				return new RelayCommand(() => { this.MessengerInstance.Send(new NavigateBackMessage()); });
			}
        }
    }
}
