/*
 * Shows a titled list of view models taken from MorePageData, with filter and sort controls that
 * depend on what kind of items the list holds. When data arrives, OnDataSet first picks the visual
 * state and the available filter and sort options, then fills ListData through
 * ViewModelListFilterAndSortHelper using the current selections. An empty result switches to the
 * missing-items state. FilterCommand and SortCommand open the option selector page, and its
 * callbacks store the chosen option in SelectedFilter or SelectedSort.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Common.Resources;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Microsoft.Xbox.Samples.Video.UI.OptionSelector;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;

namespace Microsoft.Xbox.Samples.Video.UI.MoreOverflow
{
    public class MoreOverflowViewModel : CoreViewModel
    {
        private MorePageData morePageData;

        private string pageTitle;
        private string pageSubtitle;
        private List<CoreViewModel> listData;

        public override void OnDataSet()
        {
            morePageData = (MorePageData)Data;

            this.PageTitle = morePageData.MoreOverflowTitle;

            // SetFilterAndSortState must run first, because it settles SelectedFilter and
            // SelectedSort, which PopulateListData passes to the helper.
            SetFilterAndSortState();
            PopulateListData();

            // ListData is read straight after PopulateListData, so this relies on the helper's
            // callback having assigned ListData before the call returns. This check also overrides
            // whatever visual state SetFilterAndSortState chose.
            if (this.ListData.Count == 0)
            {
                CurrentVisualStateName = missingItemsStateName;
            }

            base.OnDataSet();
        }

        /// <summary>
        /// Media-item lists get both filter and sort, genre lists get sort only, and any other or
        /// empty list hides both. The option lists are replaced only in the branch that applies.
        /// </summary>
        private void SetFilterAndSortState()
        {
            var listItems = morePageData.List.Cast<CoreViewModel>().ToList();
            var state = filterAndSortNotVisibleStateName;

            if (listItems.Count > 0)
            {
                if (ViewModelListFilterAndSortHelper.IsMediaItemViewModelList(listItems))
                {
                    state = filterAndSortAreVisibleStateName;
                    this.filterOptions = ViewModelListFilterAndSortHelper.FilterActionNamesForList(listItems);
                    this.sortOptions = ViewModelListFilterAndSortHelper.SortActionNamesForList(listItems);
                }
                else if (ViewModelListFilterAndSortHelper.IsGenreItemViewModelList(listItems))
                {
                    state = sortOnlyIsVisibleStateName;
                    this.sortOptions = ViewModelListFilterAndSortHelper.SortActionNamesForList(listItems);
                }
            }
            CurrentVisualStateName = state;

            UpdateSelectedFilterAndSortOptions();
        }

        /// <summary>
        /// Keeps a selection that is still offered and otherwise falls back to the first option.
        /// For example, options ["A","B"] with SelectedSort "" give "A". If an option list is
        /// empty, its selection is left unchanged.
        /// </summary>
        private void UpdateSelectedFilterAndSortOptions()
        {
            if (this.filterOptions.Count > 0
                && !this.filterOptions.Contains(this.SelectedFilter))
            {
                this.SelectedFilter = this.filterOptions.First();
            }

            if (this.sortOptions.Count > 0
                && !this.sortOptions.Contains(this.SelectedSort))
            {
                this.SelectedSort = this.sortOptions.First();
            }
        }

        /// <summary>
        /// The list type is tested the same way as in SetFilterAndSortState, so the content shown
        /// agrees with the controls shown. Lists of neither type are shown in their original order.
        /// </summary>
        private void PopulateListData()
        {
            var unsortedModels = morePageData.List.Cast<CoreViewModel>().ToList();

            if (ViewModelListFilterAndSortHelper.IsMediaItemViewModelList(unsortedModels))
            {
                ViewModelListFilterAndSortHelper.FilterAndSortContent(SelectedFilter, SelectedSort, unsortedModels, (filteredSortedModels) =>
                {
                    ListData = filteredSortedModels;
                });

            }
            else if (ViewModelListFilterAndSortHelper.IsGenreItemViewModelList(unsortedModels))
            {
                ViewModelListFilterAndSortHelper.SortContent(SelectedSort, unsortedModels, (sortedModels) =>
                    {
                        ListData = sortedModels;
                    });
            }
            else
            {
                ListData = unsortedModels;
            }
        }

        public string PageTitle
        {
            get { return pageTitle; }
            set
            {
                pageTitle = value;
                this.RaisePropertyChanged("PageTitle");
            }
        }

        public string PageSubtitle
        {
            get { return pageSubtitle; }
            set
            {
                pageSubtitle = value;
                this.RaisePropertyChanged("PageSubtitle");
            }
        }

        public List<CoreViewModel> ListData
        {
            get
            {
                return listData;
            }
            // Change notification is raised only for a non-empty list. The subtitle, which shows
            // the formatted item count, is updated every time, including for zero items.
            set
            {
                listData = value;
                
                if (listData.Count > 0)
                {
                    this.RaisePropertyChanged("ListData");
                }

                this.PageSubtitle = CountHelper.ToFormattedItemString(listData.Count);
            }
        }

        /// <summary>
        /// Filled by SetFilterAndSortState and handed by reference to the option selector as its
        /// choices.
        /// </summary>
        private List<string> filterOptions = new List<string>();

        private List<string> sortOptions = new List<string>();

        /// <summary>
        /// These four strings are visual state names assigned to CurrentVisualStateName.
        /// </summary>
        private string filterAndSortNotVisibleStateName = "FilterAndSortNotVisible";

        private string filterAndSortAreVisibleStateName = "FilterAndSortAreVisible";

        private string sortOnlyIsVisibleStateName = "SortOnlyIsVisible";
        private string missingItemsStateName = "MissingItemsState";

        private string selectedFilter = string.Empty;
        public string SelectedFilter
        {
            get
            {
                return this.selectedFilter;
            }

            set
            {
                this.selectedFilter = value;
                this.RaisePropertyChanged("SelectedFilter");
            }
        }
        public ICommand FilterCommand
        {
            get
            {
                // A new RelayCommand is built on every read of the property.
                return new RelayCommand(
                    () =>
                    {
                        var data = new OptionSelectorData
                        {
                            Options = this.filterOptions,
                            Title = Localize.OptionTitleFilter,
                            NotificationCallback = this.OnFilterOptionsCallback
                        };

                        // This assigns the backing field directly, so it raises no change
                        // notification and does not update the subtitle.
                        this.listData = new List<CoreViewModel>();

                        this.MessengerInstance.Send<NavigateToMessage>(new NavigateToMessage(Pages.OptionSelectorPage, data));
                    });
            }
        }
        /// <summary>
        /// This only records the choice. The list is re-filtered when PopulateListData next runs
        /// from OnDataSet.
        /// </summary>
        private void OnFilterOptionsCallback(string  filterActionText)
        {
            this.SelectedFilter = filterActionText;
        }

        private string selectedSort = string.Empty;
        public string SelectedSort
        {
            get
            {
                return this.selectedSort;
            }

            set
            {
                this.selectedSort = value;
                this.RaisePropertyChanged("SelectedSort");
            }
        }
        public ICommand SortCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        var data = new OptionSelectorData
                        {
                            Options = this.sortOptions,
                            Title = Localize.OptionTitleSort,
                            NotificationCallback = this.OnSortOptionsCallback
                        };

                        // As in FilterCommand, the field is reset without notification before
                        // navigating away.
                        this.listData = new List<CoreViewModel>();

                        this.MessengerInstance.Send<NavigateToMessage>(new NavigateToMessage(Pages.OptionSelectorPage, data));
                    });
            }
        }
        /// <summary>
        /// This only stores the sort choice. Sorting is applied on the next OnDataSet.
        /// </summary>
        private void OnSortOptionsCallback(string sortActionText)
        {
            this.SelectedSort = sortActionText;
        }
    }
}
