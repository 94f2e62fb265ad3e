using System;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;

namespace TalvaNor.UI.Player
{
    /// <summary>
    /// Exposes a supplied action as an ICommand, so the cancel entry in a streaming quality list
    /// can bind to ItemSelectedCommand. A new RelayCommand around the same action is created on
    /// each read.
    /// </summary>
    public class PlayerStreamingQualityCancelViewModel
    {
        private readonly Action onItemSelectedAction;
        
        public PlayerStreamingQualityCancelViewModel(Action onItemSelectedAction)
        {
            this.onItemSelectedAction = onItemSelectedAction;
        }

        public ICommand ItemSelectedCommand
        {
            get
            {
                return new RelayCommand(onItemSelectedAction);
            }
        }
    }
}
