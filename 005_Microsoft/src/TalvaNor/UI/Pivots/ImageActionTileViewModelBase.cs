using System;
using GalaSoft.MvvmLight.Command;
using TalvaNor.Services.Models.Primitives;
using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI.Pivots
{
    /// <summary>
    /// Base for image tiles; selecting a tile runs ItemSelectedAction when one is given.
    /// </summary>
    [TestShouldIgnorePropertyChanged]
    public abstract class ImageActionTileViewModelBase : CoreViewModel, IShouldBeAVisibleElement
    {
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
