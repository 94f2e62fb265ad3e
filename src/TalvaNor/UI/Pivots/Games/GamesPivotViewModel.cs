/*
 * Fills four fixed tile slots, Item0 to Item3, with top games. OnDataSet reuses games held in an
 * expiring per-instance cache, or asks TwitchService for five top games, caches the result and
 * calls SetData. SetData wraps each game in a GamesPivotItemViewModel, assigns slots by reflection
 * and pads missing slots with hidden empty tiles. It shows View All only when more games arrived
 * than there are slots.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using TalvaNor.Services;
using TalvaNor.Services.API;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI.Pivots.Games
{
    public class GamesPivotViewModel : CoreViewModel
    {
        private const int MaxDisplayedItemsCount = 4;
        private bool buttonViewAllVisibility;
        /// <summary>
        /// Expires after Settings.BackNavigationDataExpiration; because it is an instance field,
        /// the cache lasts only as long as this view model.
        /// </summary>
        readonly ExpirableData<IEnumerable<TopGame>> loadedGames = new ExpirableData<IEnumerable<TopGame>>(Microsoft.Xbox.Samples.Video.Common.Settings.BackNavigationDataExpiration);

        [Inject]
        public ITwitchService TwitchService { get; set; }

        public override void OnDataSet()
        {
            base.OnDataSet();

            if (loadedGames.HasValue)
            {
                SetData(loadedGames.Data);
            }
            else
            {
                // Asks for five games at offset zero, one more than the slots, so a full answer of
                // 5 makes View All visible.
                TwitchService.GetTopGames(5, 0, games =>
                {
                    loadedGames.Data = games;

                    SetData(games);
                }, OnWebException);
            }
        }

        private void SetData(IEnumerable<TopGame> games)
        {
            // Cast to CoreViewModel so every slot value matches the Item properties' type.
            var itemSources = games.Select(item => new GamesPivotItemViewModel(item)).Cast<CoreViewModel>().ToList();

            for (int i = 0; i < MaxDisplayedItemsCount; i++)
            {
                object itemSource = null;
                if (itemSources.Count > i)
                {
                    itemSource = itemSources[i];
                }
                else
                {
                    // With 2 games, Item0 and Item1 hold games and Item2 and Item3 hold hidden
                    // tiles.
                    itemSource = ImageActionTileViewModelBase.Empty();
                }


                var propertyName = "Item" + i;
                // Depends on public properties named Item0 to Item3; if one is renamed,
                // GetProperty returns null and this line throws NullReferenceException.
                this.GetType().GetProperty(propertyName).SetValue(this, itemSource, null);
                // The Item properties are auto-properties, so change notification is raised here.
                this.RaisePropertyChanged(propertyName);
            }

            if (itemSources.Count > MaxDisplayedItemsCount)
            {
                this.ButtonViewAllVisibility = true;
            }
            else
            {
                this.ButtonViewAllVisibility = false;
            }
            RaiseOnDataLoadedEvent();
        }

        public System.Windows.Input.ICommand ItemSelectedCommand
        {
            get
            {
                return new RelayCommand<GamesPivotItemViewModel>(vm => vm.ItemSelectedAction());
            }
        }

        [TestShouldIgnorePropertyChanged]
        public CoreViewModel Item0 { get; set; }

        [TestShouldIgnorePropertyChanged]
        public CoreViewModel Item1 { get; set; }

        [TestShouldIgnorePropertyChanged]
        public CoreViewModel Item2 { get; set; }

        [TestShouldIgnorePropertyChanged]
        public CoreViewModel Item3 { get; set; }

        public System.Windows.Input.ICommand ViewAllCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Messenger.Default.Send(new NavigateToMessage(Pages.AllGamesPage));
                });
            }
        }

        public bool ButtonViewAllVisibility
        {
            get
            {
                return this.buttonViewAllVisibility;
            }

            set
            {
                this.buttonViewAllVisibility = value;
                this.RaisePropertyChanged("ButtonViewAllVisibility");
            }
        }
    }
}
