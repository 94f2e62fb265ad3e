/*
 * Wraps one streaming quality option for a selection list. It exposes the option's name and a
 * command that hands the wrapped model back to the callback supplied by the owner.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI.Player
{
    [TestShouldIgnorePropertyChanged]
    public class PlayerStreamingQualityItemViewModel : CoreViewModel
    {
        private readonly StreamingQualityItemModel streamingQualityItemModel;
        private readonly Action<StreamingQualityItemModel> onItemSelectedAction;

        /// <summary>
        /// Both arguments are required, so the command can always invoke the callback with a model.
        /// </summary>
        public PlayerStreamingQualityItemViewModel(StreamingQualityItemModel streamingQualityItemModel, Action<StreamingQualityItemModel> onItemSelectedAction)
        {
            if (streamingQualityItemModel == null)
                throw new ArgumentNullException("streamingQualityItemModel");
            if (onItemSelectedAction == null)
                throw new ArgumentNullException("onItemSelectedAction");

            this.streamingQualityItemModel = streamingQualityItemModel;
            this.onItemSelectedAction = onItemSelectedAction;
        }

        #region Bindings
        public string Name
        {
            get { return streamingQualityItemModel.Name; }
        }

        public string VUIValue
        {
            // Always empty for these items, whatever their position in the list.
            get { return string.Empty; }
        }
        #endregion Bindings

        public ICommand ItemSelectedCommand
        {
            get
            {
                // A new RelayCommand is built on every read, with no CanExecute condition.
                return new RelayCommand(() => onItemSelectedAction(streamingQualityItemModel));
            }
        }
    }
}
