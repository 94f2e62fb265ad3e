/*
 * Lists the live streams of a single game. OnDataSet requires a TopGame whose game name is
 * non-empty and throws otherwise. It then sets the long-list background and asks the injected
 * Twitch service for streams of that game, capped by Settings.Api.MaxChannelsPerGame. The success
 * callback wraps each stream in a GamesStreamItemViewModel, publishes the list through Items and
 * raises the data-loaded event. Failures go to OnWebException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalvaNor.Services;
using TalvaNor.Services.API;
using TalvaNor.UI.SharedItemViews.GamesChannel;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI.ChannelsForGame
{
    /// <summary>
    /// View Model listing the live channels of a single game
    /// </summary>
    public class ChannelsForGameViewModel : CoreViewModel
    {
        private IEnumerable<CoreViewModel> items;

        private TopGame topGame;

        /// <summary>
        /// Set by property injection; OnDataSet calls it without a null check, so it must be
        /// assigned first.
        /// </summary>
        [Inject]
        public ITwitchService TwitchService { get; set; }

        public override void OnDataSet()
        {
            base.OnDataSet();

            this.BackgroundImage = Settings.Images.Background.LongList;

            this.topGame = this.Data as TopGame;
            if (this.topGame == null)
            {
                throw new Exception("A a TopGame object must be posted to this view.");
            }

            string gameName = this.topGame.Game.Name;
            if (string.IsNullOrEmpty(gameName))
            {
                throw new Exception("The TopGame posted must have a valid game name.");
            }

            this.TwitchService.GetStreamsByGame(Settings.Api.MaxChannelsPerGame,
                                                0,
                                                gameName,
                                                (results) =>
                                                {
                                                    this.Items = results
                                                        .Select<Stream, CoreViewModel>((item) => new GamesStreamItemViewModel(item))
                                                        .ToList();
                                                    this.RaiseOnDataLoadedEvent();
                                                },
                                                this.OnWebException);
        }

        public IEnumerable<CoreViewModel> Items
        {
            get
            {
                return this.items;
            }

            set
            {
                this.items = value;
                this.RaisePropertyChanged("Items");
            }
        }

        public string Title
        {
            get
            {
                // Reads through the stored TopGame, so reading Title before OnDataSet has run
                // throws a NullReferenceException.
                return this.topGame.Game.Name;
            }
        }
    }
}
