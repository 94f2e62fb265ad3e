/*
 * Feeds the channels pivot with up to five stream tiles and a view-all button. OnDataSet reuses
 * the cached streams while they have not expired; otherwise it requests them from the Twitch
 * service and caches the result. SetData wraps streams into ChannelPivotItemViewModel tiles and
 * assigns them to Item0 through Item4 by reflection. It marks the first tile as the big one and
 * sets each tile's VUIValue from its 1-based position. The data-loaded event is raised after every
 * SetData call, whether the data is cached or fresh.
 */
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using TalvaNor.Services.API;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.UI;
using System.Linq;
using Microsoft.Xbox.Samples.Video.Common;

namespace TalvaNor.UI.Pivots.Channels
{
    public class ChannelsPivotViewModel : CoreViewModel
    {
        private const int MaxDisplayedItemsCount = 5;

        /// <summary>
        /// Caches the loaded streams so that setting the data again
        /// does not request them over-and-over while they are fresh.
        /// </summary>
        private readonly ExpirableData<IEnumerable<TalvaNor.Services.Stream>> loadedStreams = new ExpirableData<IEnumerable<TalvaNor.Services.Stream>>(Microsoft.Xbox.Samples.Video.Common.Settings.BackNavigationDataExpiration);

        /// <summary>
        /// Gets the ViewAll button command
        /// </summary>
        public ICommand ViewAllCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Messenger.Default.Send(new NavigateToMessage(Pages.AllChannelsPage));
                });
            }
        }

        [Inject]
        public ITwitchService TwitchService { get; set; }

        public override void OnDataSet()
        {
            base.OnDataSet();

            if (this.loadedStreams.HasValue)
            {
                this.SetData(this.loadedStreams.Data);
                return;
            }

            // Requesting MaxDisplayedItemsCount + 1 (six) streams reveals whether there are more
            // than fit; a sixth result turns on the view-all button.
            this.TwitchService.GetStreams(MaxDisplayedItemsCount + 1,
                                                0,
                                                (streams) =>
                                                {
                                                    this.loadedStreams.Data = streams;
                                                    this.SetData(streams);
                                                },
                                                this.OnWebException);
        }

        private void SetData(IEnumerable<TalvaNor.Services.Stream> streams)
        {
            var channelItems = streams
                .Select((item) => new ChannelPivotItemViewModel(item))
                .ToList();

            // The loop stops at five or at the number of streams, whichever is smaller. With three
            // streams, only Item0 to Item2 are assigned, and Item3 and Item4 keep their earlier
            // values.
            for (int i = 0; i < MaxDisplayedItemsCount; i++)
            {
                if (i == channelItems.Count)
                {
                    break;
                }

                var item = channelItems[i];
                if (i == 0)
                {
                    item.IsTheBigOne = true;
                }

                item.VUIValue = Localize.ItemX.Format(i + 1);

                // The name is built from the index, so properties named exactly Item0 to Item4
                // must exist. Those auto-properties do not notify, hence the explicit
                // RaisePropertyChanged.
                string propertyName = "Item" + i;
                this.GetType().GetProperty(propertyName).SetValue(this, item, null);
                this.RaisePropertyChanged(propertyName);
            }

            // This is the only place the flag is set, and only ever to true. Once shown, a later
            // SetData with fewer streams does not hide the button.
            if (channelItems.Count > MaxDisplayedItemsCount)
            {
                // We found an extra item. So let's display the view all button
                this.ButtonViewAllVisibility = true;
            }

            this.RaiseOnDataLoadedEvent();
        }

        private bool buttonViewAllVisibility;
        public bool ButtonViewAllVisibility
        {
            get
            {
                return buttonViewAllVisibility;
            }

            set
            {
                buttonViewAllVisibility = value;
                this.RaisePropertyChanged("ButtonViewAllVisibility");
            }
        }

        #region VISUAL PROPERTIES
        [TestShouldIgnorePropertyChanged]
        public CoreViewModel Item0 { get; set; }

        [TestShouldIgnorePropertyChanged]
        public CoreViewModel Item1 { get; set; }

        [TestShouldIgnorePropertyChanged]
        public CoreViewModel Item2 { get; set; }

        [TestShouldIgnorePropertyChanged]
        public CoreViewModel Item3 { get; set; }

        [TestShouldIgnorePropertyChanged]
        public CoreViewModel Item4 { get; set; }

        #endregion VISUAL PROPERTIES
    }
}
