/*
 * Loads the top games for the all-games page. OnDataSet requests up to
 * Settings.Api.MaxAllGamesCount games and wraps each one in a GameItemViewModel. It publishes them
 * through Items and then raises the data-loaded event; request failures go to OnWebException.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.UI;
using Microsoft.Xbox.Samples.Video.Common;

using TalvaNor.Services.API;


namespace TalvaNor.UI.AllGames
{
    public class AllGamesViewModel : CoreViewModel
    {
        private IEnumerable<CoreViewModel> items;

        /// <summary>
        /// Twitch service
        /// </summary>
        [Microsoft.Xbox.Samples.Video.Common.DependencyInjection.Inject]
        public ITwitchService TwitchService { get; set; }

        public override void OnDataSet()
        {
            base.OnDataSet();

            BackgroundImage = Settings.Images.Background.LongList;

            TwitchService.GetTopGames(Settings.Api.MaxAllGamesCount, 0, (games) =>
            {
                // ToList builds the item view models once, so views that enumerate Items again
                // don't create new ones.
                Items = games.Select(item => new TalvaNor.UI.SharedItemViews.Game.GameItemViewModel(item) as CoreViewModel).ToList();

                this.RaiseOnDataLoadedEvent();

            }, OnWebException);

        }

        public IEnumerable<CoreViewModel> Items
        {
            get { return items; }
            set
            {
                items = value;
                RaisePropertyChanged("Items");
            }
        }

        public string Title
        {
            get { return Localize.GamesPageTitle; }
        }
    }
}
