/*
 * Backs the playback settings page, which shows the chosen closed-caption language and lets the
 * user pick a new one. OnDataSet reads the stored language from the injected user settings
 * repository and shows the localized Off label when nothing is stored. The command opens the
 * option selector with the configured language names plus Off. The selector passes the pick to
 * OnOptionsCallback, which both saves it and shows it.
 */
using System.Collections.Generic;
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.UI.OptionSelector;


namespace Microsoft.Xbox.Samples.Video.UI.PlaybackSettings
{
    public class PlaybackSettingsViewModel : CoreViewModel
    {
        private string closedCaptionLanguage;

        /// <summary>
        /// User settings data repository
        /// </summary>
        [Inject]
        public IUserSettingsDataRepository UserSettingsDataRepository { get; set; }

        /// <summary>
        /// Localized label that is shown and stored when captions are off; it is appended after the
        /// configured language names, so it is always the last option.
        /// </summary>
        private string OffClosedCaptionOption
        {
            get { return Localize.ClosedCaptionOff; }
        }

        /// <summary>
        /// The data is set
        /// </summary>
        public override void OnDataSet()
        {
            base.OnDataSet();

            // Set language value
            ClosedCaptionLanguage = string.IsNullOrEmpty(this.UserSettingsDataRepository.ClosedCaptionLanguage)
                ? OffClosedCaptionOption
                : this.UserSettingsDataRepository.ClosedCaptionLanguage;
        }

        /// <summary>
        /// Gets or sets the closed-caption language shown.
        /// </summary>
        /// <value>The closed-caption language.</value>
        public string ClosedCaptionLanguage
        {
            get { return closedCaptionLanguage; }
            set
            {
                closedCaptionLanguage = value;
                // Raises change notification so bound views refresh after OnDataSet and after each
                // selection.
                RaisePropertyChanged("ClosedCaptionLanguage");
            }
        }

        /// <summary>
        /// Display OptionSelectorView for the custom Display Language.
        /// </summary>
        public ICommand DisplayLanguageOptionsCommand
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        var optionsList = new List<string>(Settings.ClosedCaptionLanguages.Keys);
                        optionsList.Add(OffClosedCaptionOption);

                        var data = new OptionSelectorData
                            {
                                Options = optionsList,
                                Title = Localize.OptionTitleClosedCaption,
                                NotificationCallback = OnOptionsCallback
                            };

                        MessengerInstance.Send(new NavigateToMessage(Pages.OptionSelectorPage, data));
                    });
            }
        }

        /// <summary>
        /// Saves the selected string as it is, the Off label included;
        /// PlayerViewModel.ClosedCaptionManifestLanguage later looks this string up among the keys
        /// of Settings.ClosedCaptionLanguages.
        /// </summary>
        public void OnOptionsCallback(string result)
        {
            this.UserSettingsDataRepository.ClosedCaptionLanguage = result;
            this.ClosedCaptionLanguage = result;
        }
    }
}
