using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Services.Messages;

namespace Microsoft.Xbox.Samples.Video.UI.OptionSelector
{
    /// <summary>
    /// View Model for the Option Selector Widget
    /// </summary>
    public class OptionSelectorViewModel : CoreViewModel
    {
        /// <summary>
        /// Indexed by item count: entry 0 is the empty state and entry 9 the nine-item state, so
        /// the array must keep exactly ten names in this order.
        /// </summary>
        private readonly string[] visualStateNames = 
        {
            "NoOptionsState",
            "OneOptionState",
            "TwoOptionsState",
            "ThreeOptionsState",
            "FourOptionsState",
            "FiveOptionsState",
            "SixOptionsState",
            "SevenOptionsState",
            "EightOptionsState",
            "NineOptionsState"
        };

        // Designated data classes
        private OptionSelectorData optionSelectorData;

        private IList<string> itemsSource;

        /// <summary>
        /// Gets the option button command
        /// </summary>
        public ICommand OptionButtonClicked 
        {
            get 
            {
                // A new command is built on every get; the callback runs before navigating back so
                // the caller sees the choice while this dialog is still current.
                return new RelayCommand<string>(selectedOptionText =>
                {
                    // Without a callback the choice is dropped but the dialog still closes.
                    if (optionSelectorData != null && optionSelectorData.NotificationCallback != null)
                    {
                        optionSelectorData.NotificationCallback(selectedOptionText);
                    }
                    
                    MessengerInstance.Send(new NavigateBackMessage());
                });
            }
        }

        /// <summary>
        /// Gets the Back button command
        /// </summary>
        public ICommand BackButtonClicked 
        {
            get 
            {
                return new RelayCommand(() =>
                {
                    MessengerInstance.Send(new NavigateBackMessage());      
                });
            }
        }
    
        /// <summary>
        /// Gets the legend type, which always offers going back
        /// </summary>
        public override NavigationItemType LegendType
        {
            get { return NavigationItemType.ModalDialog; }
        }

        private string optionTitle;
        /// <summary>
        /// Gets or sets the Option Title
        /// </summary>
        public string OptionTitle
        {
            get { return this.optionTitle; }
            set 
            { 
                this.optionTitle = value;

                this.RaisePropertyChanged("OptionTitle");
            }
        }

        private string optionOneItem;
        /// <summary>
        /// Gets or sets the Option One Text
        /// </summary>
        public string OptionOneItem
        {
            get { return this.optionOneItem; }
            set
            { 
                this.optionOneItem = value;

                this.RaisePropertyChanged("OptionOneItem");
            }
        }

        private string optionTwoItem;
        /// <summary>
        /// Gets or sets the Option Two Text
        /// </summary>
        public string OptionTwoItem
        {
            get { return this.optionTwoItem; }
            set { this.optionTwoItem = value; this.RaisePropertyChanged("OptionTwoItem"); }
        }

        private string optionThreeItem;
        /// <summary>
        /// Gets or sets the Option Three Text
        /// </summary>
        public string OptionThreeItem
        {
            get { return this.optionThreeItem; }
            set { this.optionThreeItem = value; this.RaisePropertyChanged("OptionThreeItem"); }
        }

        private string optionFourItem;
        /// <summary>
        /// Gets or sets the Option Four Text
        /// </summary>
        public string OptionFourItem
        {
            get { return this.optionFourItem; }
            set { this.optionFourItem = value; this.RaisePropertyChanged("OptionFourItem"); }
        }

        private string optionFiveItem;
        /// <summary>
        /// Gets or sets the Option Five Text
        /// </summary>
        public string OptionFiveItem
        {
            get { return this.optionFiveItem; }
            set { this.optionFiveItem = value; this.RaisePropertyChanged("OptionFiveItem"); }
        }

        private string optionSixItem;
        /// <summary>
        /// Gets or sets the Option Six Text
        /// </summary>
        public string OptionSixItem
        {
            get { return this.optionSixItem; }
            set { this.optionSixItem = value; this.RaisePropertyChanged("OptionSixItem"); }
        }

        private string optionSevenItem;
        /// <summary>
        /// Gets or sets the Option Seven Text
        /// </summary>
        public string OptionSevenItem
        {
            get { return this.optionSevenItem; }
            set { this.optionSevenItem = value; this.RaisePropertyChanged("OptionSevenItem"); }
        }

        private string optionEightItem;
        /// <summary>
        /// Gets or sets the Option Eight Text
        /// </summary>
        public string OptionEightItem
        {
            get { return this.optionEightItem; }
            set { this.optionEightItem = value; this.RaisePropertyChanged("OptionEightItem"); }
        }

        private string optionNineItem;
        /// <summary>
        /// Gets or sets the Option Nine Text
        /// </summary>
        public string OptionNineItem
        {
            get { return this.optionNineItem; }
            set { this.optionNineItem = value; this.RaisePropertyChanged("OptionNineItem"); }
        }

        /// <summary>
        /// Process the loaded data
        /// </summary>
        public override void OnDataSet()
        {
            base.OnDataSet();

            // Data that is not OptionSelectorData leaves the title and items untouched and yields
            // the empty state.
            this.optionSelectorData = this.Data as OptionSelectorData;
            if (optionSelectorData != null)
            {
                this.OptionTitle = optionSelectorData.Title;
                this.itemsSource = optionSelectorData.Options;
            }
            else
            {
                this.itemsSource = null;
            }

            this.UpdateItemsSourceBindings();
            this.UpdateVisualState();
        }

        private void UpdateVisualState()
        {
            // The empty state is kept for the transition in;
            // at most nine items are shown.
            int itemsCount = this.itemsSource == null ? 
                0 : 
                Math.Min(this.itemsSource.Count, 9);

            // The state index matches the item count
            this.CurrentVisualStateName = this.visualStateNames[itemsCount];
        }

        /// <summary>
        /// Fills only as many slots as there are items; slots beyond the count keep earlier values,
        /// which the visual state is expected to hide.
        /// </summary>
        private void UpdateItemsSourceBindings()
        {
            if (this.itemsSource == null)
            {
                return;
            }

            if (this.itemsSource.Count >= 1)
            {
                this.OptionOneItem = this.itemsSource[0];
            }

            if (this.itemsSource.Count >= 2)
            {
                this.OptionTwoItem = this.itemsSource[1];
            }

            if (this.itemsSource.Count >= 3)
            {
                this.OptionThreeItem = this.itemsSource[2];
            }

            if (this.itemsSource.Count >= 4)
            {
                this.OptionFourItem = this.itemsSource[3];
            }

            if (this.itemsSource.Count >= 5)
            {
                this.OptionFiveItem = this.itemsSource[4];
            }

            if (this.itemsSource.Count >= 6)
            {
                this.OptionSixItem = this.itemsSource[5];
            }

            if (this.itemsSource.Count >= 7)
            {
                this.OptionSevenItem = this.itemsSource[6];
            }

            if (this.itemsSource.Count >= 8)
            {
                this.OptionEightItem = this.itemsSource[7];
            }

            if (this.itemsSource.Count >= 9)
            {
                this.OptionNineItem = this.itemsSource[8];
            }
        }
    }
}
