using System;
using GalaSoft.MvvmLight;
using System.Diagnostics.CodeAnalysis;
using GalaSoft.MvvmLight.Command;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Controls.GridLayout;
using Microsoft.Xbox.Samples.Video.Services.Navigation;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Common.Logging;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.UI;
using TalvaNor.Services.Models.Primitives;

namespace TalvaNor.UI.Pivots
{
   /// <summary>
    /// Represents a virtual tile wrapping another tile (wrapped tiles are used to hide the original for scroll behavior and join animations)
    /// </summary>
    public class HiddenImageActionTileViewModel : ImageActionTileViewModelBase
    {
        /// <summary>
        /// A placeholder tile: nothing to select, no image or text, and it reports itself hidden so
        /// converters collapse it.
        /// </summary>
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
