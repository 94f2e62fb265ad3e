using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Xbox.Samples.Video.Common;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.UI;
using GalaSoft.MvvmLight.Command;
using TalvaNor.Services;
using TalvaNor.Services.API;

namespace TalvaNor.UI.Pivots.Featured
{
    /// <summary>
    /// Loads featured streams and splits them between a rotator and four fixed slots, Item0 to
    /// Item3. Results are cached in loadedStreams, so a later OnDataSet reuses them while they are
    /// unexpired instead of calling the service again. SetData builds the view models, assigns
    /// VUIValue labels, raises change notifications, and then signals that data has loaded.
    /// </summary>
    public class FeaturedPivotViewModel : CoreViewModel
    {
        /// <summary>
        /// This count is the number of streams requested from the service in one call.
        /// </summary>
        private const int MaxDisplayedItemsCount = 8;
        /// <summary>
        /// To prevent unnecessary memory usage and network activity we cache here results of previous call.
        /// Model serves as storage here - it will automatically expire cached data after time specified in constructor.
        /// </summary>
        private readonly ExpirableData<IEnumerable<Stream>> loadedStreams = new ExpirableData<IEnumerable<Stream>>(Microsoft.Xbox.Samples.Video.Common.Settings.BackNavigationDataExpiration);

        [Inject]
        public ITwitchService TwitchService { get; set; }

        private IEnumerable<CoreViewModel> rotatorContent = new List<CoreViewModel>();

        /// <summary>
        /// These are plain auto-properties with no notification of their own. SetItemPropertyOf
        /// sets them by name and raises PropertyChanged for them.
        /// </summary>
        [TestShouldIgnorePropertyChanged]
        public CoreViewModel Item0 { get; set; }

        [TestShouldIgnorePropertyChanged]
        public CoreViewModel Item1 { get; set; }

        [TestShouldIgnorePropertyChanged]
        public CoreViewModel Item2 { get; set; }

        [TestShouldIgnorePropertyChanged]
        public CoreViewModel Item3 { get; set; }

        public IEnumerable<CoreViewModel> RotatorContent
        {
            get
            {
                return rotatorContent;
            }
            set
            {
                rotatorContent = value;
                this.RaisePropertyChanged("RotatorContent");
            }
        }

        public override void OnDataSet()
        {
            base.OnDataSet();

            // On a cache hit, SetData runs synchronously and no request is made.
            if (loadedStreams.HasValue)
            {
                SetData(loadedStreams.Data);
                return;
            }

            // On a cache miss, the result is stored before display, so the next OnDataSet within
            // the expiration window uses it. Failures go to OnWebException and leave the cache
            // empty.
            TwitchService.GetFeatured(MaxDisplayedItemsCount, 0, streams =>
            {
                loadedStreams.Data = streams;
                SetData(streams);
            }, OnWebException);
        }

        /// <summary>
        /// Example with 8 streams: the first goes to the rotator labelled with index 1, and the
        /// last four of the remaining seven fill Item0 to Item3 labelled 2 to 5. The three middle
        /// ones join the rotator, also labelled 1. With 3 streams, the rotator holds only the
        /// first, and Item0 and Item1 get the other two. Item2 and Item3 are not assigned.
        /// </summary>
        internal void SetData(IEnumerable<Stream> streams)
        {
            var allPreviewModels = streams.Select(item => new FeaturedPivotItemViewModel(item)).ToList();
            var finalViewModels = new List<CoreViewModel>();

            if (allPreviewModels.Any())
            {
                var firstItem = allPreviewModels.First();
                firstItem.VUIValue = Localize.ItemX.Format(1);
                finalViewModels.Add(firstItem);
                allPreviewModels.Remove(firstItem);

                // Math.Max keeps the skip count at zero or above when fewer than four models
                // remain, so all of them are taken.
                var lastFourModels = allPreviewModels.Skip(Math.Max(0, allPreviewModels.Count - 4)).ToList();
                int index = 0;
                foreach (var model in lastFourModels)
                {
                    SetItemPropertyOf(model, "Item" + index);
                    model.VUIValue = Localize.ItemX.Format(index + 2);
                    // Each model is removed from allPreviewModels so it does not also appear in
                    // the rotator.
                    allPreviewModels.Remove(model);
                    ++index;
                }

                foreach (var model in allPreviewModels)
                {
                    model.VUIValue = Localize.ItemX.Format(1);
                }

                finalViewModels.AddRange(allPreviewModels.Cast<CoreViewModel>());
            }

            RotatorContent = finalViewModels;
            RaiseOnDataLoadedEvent();
        }

        /// <summary>
        /// The name must match a public property of the runtime type. Item0 to Item3 are the names
        /// built in SetData.
        /// </summary>
        private void SetItemPropertyOf(CoreViewModel viewModel, string itemPropertyName)
        {
            var itemProperty = this.GetType().GetProperty(itemPropertyName);
            itemProperty.SetValue(this, viewModel, new object[] { });

            RaisePropertyChanged(itemPropertyName);
        }

        public ICommand ItemSelectedCommand
        {
            get
            {
                // The command parameter must be a FeaturedPivotItemViewModel, and selection is
                // handled by that item.
                return new RelayCommand<FeaturedPivotItemViewModel>(vm => vm.ItemSelectedAction());
            }
        }
    }
}
