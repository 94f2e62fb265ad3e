/*
 * View model for a single game tile. It wraps a TopGame and exposes the game's box image, its name
 * and a localized viewer-count subtitle for binding, plus a command that navigates to that game's
 * channels.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using TalvaNor.Services;
using TalvaNor.Services.Models.Primitives;
using Microsoft.Xbox.Samples.Video.Common.Resources;

namespace TalvaNor.UI.SharedItemViews.Game
{
    [TestShouldIgnorePropertyChanged]
    public class GameItemViewModel : Microsoft.Xbox.Samples.Video.UI.CoreViewModel
    {
        private readonly TopGame topGame;

        /// <summary>
        /// Leaves topGame null. Every property and the command dereference it, so only instances
        /// built with the TopGame overload can be bound.
        /// </summary>
        public GameItemViewModel()
        {
        }

        public GameItemViewModel(TopGame topGame)
        {
            if (topGame == null)
            {
                throw new ArgumentNullException("topGame");
            }

            this.topGame = topGame;
        }

        public ICommand ItemSelectedCommand
        {
            get
            {
                return new RelayCommand(() => this.topGame.NavigateToChannelsView());
            }
        }

        public ImageUri Image
        {
            get
            {
                // Requests the box image at 200 by 285.
                return this.topGame.Game.BoxImages.Custom(200, 285);
            }
        }

        public string Title
        {
            get
            {
                return this.topGame.Game.Name;
            }
        }

        public string Subtitle
        {
            get
            {
                // Inserts the viewer count into the localized games-pivot format string.
                return Localize.GamesPivotItemViewersCount.Format(this.topGame.Viewers);
            }
        }

        public string VUIValue
        {
            // Returns the same text as Title.
            get
            {
                return this.Title;
            }
        }
    }
}
