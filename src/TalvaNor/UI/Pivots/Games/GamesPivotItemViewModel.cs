using System;

using Microsoft.Xbox.Samples.Video.Common.Resources;

using TalvaNor.Services;


namespace TalvaNor.UI.Pivots.Games
{
    /// <summary>
    /// GamesPivotItemViewModel (ActionTile ViewModel for each games loaded)
    /// </summary>
    [TestShouldIgnorePropertyChanged]
    public class GamesPivotItemViewModel : ImageActionTileViewModelBase
    {
        /// <summary>
        /// The tile reads every displayed value from this game, so it is null only on the
        /// design-time constructor.
        /// </summary>
        private readonly TopGame topGame;

        /// <summary>
        /// Constructor for (design-time support)
        /// </summary>
        public GamesPivotItemViewModel()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GamesPivotItemViewModel(TopGame topGame)
        {
            // Rejects null here so the getters below can dereference topGame without checks.
            if (topGame == null)
            {
                throw new ArgumentNullException("topGame");
            }

            this.topGame = topGame;
        }

        public override System.Action ItemSelectedAction
        {
            get { return () => topGame.NavigateToChannelsView(); }
        }

        /// <summary>
        /// Asks for 200x285 box art instead of 195x285 because the smaller size made the tiles look
        /// wrong.
        /// </summary>
        public override Services.Models.Primitives.ImageUri Image
        {
            // having 195x285 images as per the docs makes the UI look weird, so asked for larger image 200x285
            get { return topGame.Game.BoxImages.Custom(200, 285); }
        }

        public override string Title
        {
            get { return topGame.Game.Name; }
        }

        public override string Subtitle
        {
            // The viewer count is formatted into the localized subtitle text.
            get { return Localize.GamesPivotItemViewersCount.Format(topGame.Viewers); }
        }

        /// <summary>
        /// Voice input matches on the title, so assignments are ignored and the value always
        /// follows Title.
        /// </summary>
        public override string VUIValue
        {
            get { return Title; }
            set { }
        }
    }
}
