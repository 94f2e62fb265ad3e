/*
 * Collects up to four channel digits from an on-screen keypad and passes the resulting number to a
 * callback supplied by the caller. The four digit properties act as a right-aligned register. A
 * new digit always lands in ChannelDigit04 and pushes the earlier digits left. Delete shifts the
 * digits right, dropping the newest one. OK joins the digits, passes them to the
 * NotificationCallback of the ChannelTunerData received in OnDataSet, and then sends a
 * back-navigation message. Back only navigates back.
 */
using System;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Services.Messages;

namespace Microsoft.Xbox.Samples.Video.UI.ChannelTuner
{
    /// <summary>
    /// View Model for the Channel Tuner Widget
    /// </summary>
    public class ChannelTunerViewModel : CoreViewModel
    {
        // Typed data classes
        private ChannelTunerData channelTunerData;
    
        /// <summary>
        /// Gets the number button command
        /// </summary>
        public ICommand NumberButtonClicked 
        {
            get 
            {
                // A new RelayCommand is built on every get. Filled slots are kept contiguous from
                // the right, so the first empty slot found scanning from ChannelDigit04 leftward
                // decides how far the digits shift. For example, pressing 5 then 2 leaves
                // ChannelDigit03 = "5" and ChannelDigit04 = "2". Once all four slots are filled,
                // no branch matches and further presses are ignored.
                return new RelayCommand<string>(selectedNumber =>
                {
                    if (String.IsNullOrEmpty(this.ChannelDigit04))
                    {
                        this.ChannelDigit04 = selectedNumber;
                        return;
                    }
                    else if (String.IsNullOrEmpty(this.ChannelDigit03))
                    {
                        // Each shift copies from right to left before ChannelDigit04 is
                        // overwritten, so no digit is lost.
                        this.ChannelDigit03 = this.ChannelDigit04;
                        this.ChannelDigit04 = selectedNumber;
                        return;
                    }
                    else if (String.IsNullOrEmpty(this.ChannelDigit02))
                    {
                        this.ChannelDigit02 = this.ChannelDigit03;
                        this.ChannelDigit03 = this.ChannelDigit04;
                        this.ChannelDigit04 = selectedNumber;
                        return;
                    }
                    else if (String.IsNullOrEmpty(this.ChannelDigit01))
                    {
                        this.ChannelDigit01 = this.ChannelDigit02;
                        this.ChannelDigit02 = this.ChannelDigit03;
                        this.ChannelDigit03 = this.ChannelDigit04;
                        this.ChannelDigit04 = selectedNumber;
                    }
                });
            }
        }
        
        /// <summary>
        /// Gets the Delete button command
        /// </summary>
        public ICommand DeleteButtonClicked 
        {
            get 
            {
                // Acts as a backspace. It starts from the leftmost filled slot, moves every digit
                // one place right so the newest digit in ChannelDigit04 is overwritten, and then
                // empties the vacated leftmost slot. For example, "0","5","2" in slots 02 to 04
                // become "0","5" in slots 03 to 04. With no digits entered, nothing changes.
                return new RelayCommand(() =>
                {
                    if (!String.IsNullOrEmpty(this.ChannelDigit01))
                    {
                        // Assignments run from right to left so each slot is read before it is
                        // replaced.
                        this.ChannelDigit04 = this.ChannelDigit03;
                        this.ChannelDigit03 = this.ChannelDigit02;
                        this.ChannelDigit02 = this.ChannelDigit01;
                        this.ChannelDigit01 = String.Empty;
                        return;
                    }
                    else if (!String.IsNullOrEmpty(this.ChannelDigit02))
                    {
                        this.ChannelDigit04 = this.ChannelDigit03;
                        this.ChannelDigit03 = this.ChannelDigit02;
                        this.ChannelDigit02 = String.Empty;
                        return;
                    }
                    else if (!String.IsNullOrEmpty(this.ChannelDigit03))
                    {
                        this.ChannelDigit04 = this.ChannelDigit03;
                        this.ChannelDigit03 = String.Empty;
                        return;
                    }
                    else if (!String.IsNullOrEmpty(this.ChannelDigit04))
                    {
                        this.ChannelDigit04 = String.Empty;
                    }
                });
            }
        }

        /// <summary>
        /// Gets the OK button command
        /// </summary>
        public ICommand OkButtonClicked
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Null or empty slots format as nothing, so the digits simply concatenate. For
                    // example, null, null, "4", "2" gives "42". If no digit was entered, the
                    // result is empty and the callback is skipped.
                    var selectedNumber = String.Format(
                        System.Globalization.CultureInfo.InvariantCulture, 
                        "{0}{1}{2}{3}", 
                        this.ChannelDigit01, 
                        this.ChannelDigit02, 
                        this.ChannelDigit03, 
                        this.ChannelDigit04);

                    if (!String.IsNullOrEmpty(selectedNumber) && this.channelTunerData != null && this.channelTunerData.NotificationCallback != null)
                    {
                        this.channelTunerData.NotificationCallback(selectedNumber);
                    }

                    // Navigation back happens whether or not a number was delivered, so pressing
                    // OK with no digits behaves like Back.
                    this.MessengerInstance.Send(new NavigateBackMessage());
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
                    this.MessengerInstance.Send(new NavigateBackMessage());      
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

        private string channelDigit01;
        /// <summary>
        /// Gets or sets the channel digits
        /// </summary>
        public string ChannelDigit01
        {
            get
            {
                return this.channelDigit01;
            }

            set
            {
                // PropertyChanged is raised on every assignment, even an unchanged one, so each
                // shift made by the commands updates every bound digit.
                this.channelDigit01 = value;
                this.RaisePropertyChanged("ChannelDigit01");
            }
        }

        private string channelDigit02;
        /// <summary>
        /// Gets or sets the channel digits
        /// </summary>
        public string ChannelDigit02
        {
            get
            {
                return this.channelDigit02;
            }

            set
            {
                this.channelDigit02 = value;
                this.RaisePropertyChanged("ChannelDigit02");
            }
        }

        private string channelDigit03;
        /// <summary>
        /// Gets or sets the channel digits
        /// </summary>
        public string ChannelDigit03
        {
            get
            {
                return this.channelDigit03;
            }

            set
            {
                this.channelDigit03 = value;
                this.RaisePropertyChanged("ChannelDigit03");
            }
        }

        private string channelDigit04;
        /// <summary>
        /// Gets or sets the channel digits
        /// </summary>
        public string ChannelDigit04
        {
            get
            {
                return this.channelDigit04;
            }

            set
            {
                this.channelDigit04 = value;
                this.RaisePropertyChanged("ChannelDigit04");
            }
        }

        /// <summary>
        /// Process the loaded data
        /// </summary>
        public override void OnDataSet()
        {
            base.OnDataSet();

            // The cast yields null when Data is not a ChannelTunerData. The OK command checks for
            // that and then only navigates back.
            this.channelTunerData = this.Data as ChannelTunerData;
        }
    }
}
