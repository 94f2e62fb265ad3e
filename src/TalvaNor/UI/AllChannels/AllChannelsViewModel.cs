/*
 * Fills a channel list from the streaming service. OnDataSet sets the background and requests up
 * to the configured maximum number of streams from offset 0. Each stream is wrapped in a list item
 * view model and published through Items, and then the data-loaded event is raised. Failures go to
 * OnWebException.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalvaNor.UI.AllChannels
{
    using TalvaNor.UI.SharedItemViews.Channel;
    using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
    using Microsoft.Xbox.Samples.Video.Common.Resources;
    using Microsoft.Xbox.Samples.Video.UI;

    public class AllChannelsViewModel : CoreViewModel
    {
        [Inject]
        public TalvaNor.Services.API.ITwitchService TwitchService { get; set; }

        private IEnumerable<CoreViewModel> items;
        /// <summary>
        /// Raises change notification so bindings refresh when the asynchronous callback replaces
        /// the list.
        /// </summary>
        public IEnumerable<CoreViewModel> Items
        {
            get { return items; }
            set
            {
                items = value;
                this.RaisePropertyChanged("Items");
            }
        }

        public string Title
        {
            get
            {                
                return Localize.ChannelsPageTitle;
            }
            
        }

        public override void OnDataSet()
        {
            base.OnDataSet();
            this.BackgroundImage = Microsoft.Xbox.Samples.Video.Common.Settings.Images.Background.LongList;
            this.TwitchService.GetStreams(
                Microsoft.Xbox.Samples.Video.Common.Settings.Api.MaxTopChannelsCount, 0,
                streams =>
                {
                    // ToList builds the list once; the lazy Select alone would create new item
                    // view models on every enumeration.
                    this.Items = streams.Select(
                        item => new ChannelLongListStreamItemViewModel(item)).ToList<CoreViewModel>();
                    
                    // Raised after Items is assigned, so listeners see the filled list.
                    this.RaiseOnDataLoadedEvent();
                }, OnWebException);
        }
        
    }
}
