/*
 * Base view model for a stream item. Every display value is read from the stream once, in the
 * constructor, so later changes to the stream are not reflected. Selecting the item plays the
 * stream with false passed to Play.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Microsoft.Xbox.Samples.Video.Controls.Vui;
using Microsoft.Xbox.Samples.Video.UI;
using TalvaNor.Services;
using TalvaNor.Services.Models.Primitives;
using Microsoft.Xbox.Samples.Video.Common.Resources;

namespace TalvaNor.UI.SharedItemViews
{
    [TestShouldIgnorePropertyChanged]
    public class StreamItemViewModelBase : CoreViewModel, IVuiItemNumberable
    {
        protected readonly Stream stream;
        private string title;
        private string subtitle;
        private string subtitle2;
        private ImageUri image;

        /// <summary>
        /// The stream and its Channel must not be null, since both are read here. Only "\n" is
        /// replaced, so a status of "Speedrun\nday 2" becomes "Speedrun day 2" while any "\r"
        /// stays.
        /// </summary>
        public StreamItemViewModelBase(Stream stream)
        {
            this.stream = stream;

            // Display an empty title for channels without status, which might happen due to caching.
            title = (stream.Channel.Status ?? string.Empty).Replace("\n", " "); // One-line.
            subtitle = stream.Channel.DisplayName;
            subtitle2 = Localize.ChannelItemViewersMessage.Format(stream.Viewers);
            image = stream.Preview.Custom(228, 172);
        }

        
        /// <summary>
        /// These setters store the value without raising PropertyChanged, unlike VUIValue, so a
        /// bound view is not notified of changes.
        /// </summary>
        public virtual string Title
        {
            get { return title; }
            set 
            { 
                title = value;
            }
        }

        public virtual string Subtitle
        {
            get { return subtitle; }
            set 
            { 
                subtitle = value;
            }
        }

        public virtual string Subtitle2
        {
            get { return subtitle2; }
            set 
            { 
                subtitle2 = value;
            }
        }

        public virtual ImageUri Image
        {
            get { return image; }
            set 
            { 
                image = value;

            }
        }

        #region IVuiItemNumberable

        private string vuiValue;

        public virtual string VUIValue
        {
            get { return vuiValue; }
            set
            {
                vuiValue = value;
                RaisePropertyChanged(() => VUIValue);
            }
        }

        public virtual ICommand ItemSelectedCommand
        {
            // A new RelayCommand is built on every read.
            get { return new RelayCommand(() =>
                {
                    stream.Play(false);
                }); }
        }

        #endregion
    }
}
