/*
 * Filler tile whose action, image, title and subtitle are all null and whose ShouldBeVisible is
 * false. As a result, the BoundItemExists converters report it as false or Collapsed even though
 * the tile object itself is non-null.
 */
using System;
using TalvaNor.Services.Models.Primitives;

namespace TalvaNor.UI.Pivots
{
   /// <summary>
    /// An empty filler tile for unused grid slots.
    /// </summary>
    public class HiddenImageActionTileViewModel : ImageActionTileViewModelBase
    {
        public override Action ItemSelectedAction
        {
            get
            {
                return null;
            }
        }

        public override ImageUri Image
        {
            get
            {
                return null;
            }
        }

        public override string Title
        {
            get
            {
                return null;
            }
        }

        public override string Subtitle
        {
            get
            {
                return null;
            }
        }

        public override bool ShouldBeVisible
        {
            get
            {
                return false;
            }
        }
    }
}
