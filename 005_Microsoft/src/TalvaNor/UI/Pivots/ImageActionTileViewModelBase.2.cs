using System.Diagnostics.CodeAnalysis;
using GalaSoft.MvvmLight.Command;
using Microsoft.Xbox.Services;
using Microsoft.Xbox.Services.Social.Manager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using TalvaNor.Services;
using TalvaNor.Services.API;
using TalvaNor.Services.Logging;
using Microsoft.Xbox.Samples.Video.Common.Controli18n;
using Microsoft.Xbox.Samples.Video.UI.RecentlyPlayed;
using Microsoft.Xbox.Samples.Video.Common.Logging;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Services.ParentalControl;
using Microsoft.Xbox.Samples.Video.UI;
using Microsoft.Xbox.Samples.Video.Services.Logging;
using TalvaNor.UI.SharedItemViews.Channel;
using TalvaNor.Services.Models.Primitives;
using MMPPF.Services.Navigation;

namespace TalvaNor.UI.Pivots
{
   /// <summary>
   /// Tiles built on this base use Image as the large image, show no small title and offer Select
   /// in the legend.
   /// </summary>
   public abstract class ImageActionTileViewModelBase : MediumTileWithTwoLabelsViewModel
    {
       public override string LargeImageUri { get { return this.Image; } }
       public override string SmallTileTitle { get { return string.Empty; } }

       public override Microsoft.Xbox.Samples.Video.Services.Navigation.NavigationItemType LegendType { get { return Microsoft.Xbox.Samples.Video.Services.Navigation.NavigationItemType.Default; } }
    }
}
