using System;
using GalaSoft.MvvmLight.Command;
using TalvaNor.Services.Models.Primitives;
using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI.Pivots
{
    /// <summary>
    /// Base for image tiles; selecting a tile runs ItemSelectedAction when one is given. Tiles
    /// built on this base use Image as the large image, show no small title and offer Select in
    /// the legend.
    /// </summary>
    [TestShouldIgnorePropertyChanged]
    public abstract class ImageActionTileViewModelBase : MediumTileWithTwoLabelsViewModel, IShouldBeAVisibleElement
    {
        public override string LargeImageUri { get { return this.Image; } }
        public override string SmallTileTitle { get { return string.Empty; } }

        public override Microsoft.Xbox.Samples.Video.Services.Navigation.NavigationItemType LegendType { get { return Microsoft.Xbox.Samples.Video.Services.Navigation.NavigationItemType.Default; } }

        public System.Windows.Input.ICommand ItemSelectedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (this.ItemSelectedAction != null)
                    {
                        this.ItemSelectedAction.Invoke();
                    }
                });
            }
        }

        public abstract Action ItemSelectedAction { get; }

        public abstract ImageUri Image { get; }

        public virtual string VUIValue { get; set; }

        public abstract string Title { get; }

        public abstract string Subtitle { get; }

        public virtual bool ShouldBeVisible { get { return true; } }

        /// <summary>
        /// Filler tile for unused slots in a grid.
        /// </summary>
        public static ImageActionTileViewModelBase Empty()
        {
            return new HiddenImageActionTileViewModel();
        }
    }
}
