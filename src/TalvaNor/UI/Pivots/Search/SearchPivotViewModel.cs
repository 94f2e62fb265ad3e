/*
 * Shows the application owner's recent searches on the search pivot as exactly seven tiles,
 * filling unused slots with empty placeholders. History loads in OnDataSet. It loads again when a
 * sign-out message arrives and the owner is no longer the user it was loaded for. A command opens
 * the search page, and after a load a message asks for focus to be reapplied.
 */
using System.Collections.Generic;
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using Microsoft.Xbox.Samples.Video.UI;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Microsoft.Xbox.Samples.Video.Services;
using Microsoft.Xbox.Samples.Video.Services.SignedInGamers;

using Microsoft.Xbox.Samples.Video.Services.Messages;


namespace TalvaNor.UI.Pivots.Search
{
    public class SearchPivotViewModel : CoreViewModel
    {
        /// <summary>
        /// User whose history is shown; every load callback sets it, even when the result is null,
        /// and the sign-out handler compares it by reference.
        /// </summary>
        private ISignedInGamer SignedInGamerWeLoadedDataFor;
        private List<SearchPivotItemViewModel> searchPivotItemViewModels;
        /// <summary>
        /// Tile count stored after the last load, compared with the next result's count.
        /// </summary>
        private int previousSearchItemCount;

        /// <summary>
        /// Data provider for search
        /// </summary>
        [Inject]
        public ISearchHistoryDataRepository SearchHistoryDataRepository { get; set; }


        [Inject]
        public ISignedInGamersProvider SignedInGamersProvider { get; set; }

        /// <summary>
        /// Messenger
        /// </summary>
        [Inject]
        public IMessenger Messenger { get; set; }


        public ICommand DisplaySearchCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        this.Messenger.Send(new NavigateToMessage(Pages.SearchPage));
                    });
            }
        }

        public List<SearchPivotItemViewModel> SearchPivotItemViewModels
        {
            get { return searchPivotItemViewModels; }

            set
            {
                searchPivotItemViewModels = value;
                RaisePropertyChanged("SearchPivotItemViewModels");
            }
        }

        public override void OnDataSet()
        {
            base.OnDataSet();

            this.UpdateSearchHistory();

            // Unregistering first keeps repeated OnDataSet calls from registering the handler more
            // than once.
            Messenger.Unregister<XboxLiveUserSignedOutMessage>(this, OnXboxLiveUserSignedOutMessage);
            Messenger.Register<XboxLiveUserSignedOutMessage>(this, OnXboxLiveUserSignedOutMessage);
        }

        void OnXboxLiveUserSignedOutMessage(XboxLiveUserSignedOutMessage msg)
        {
            // Skips the reload when the owner is still the same user.
            if (this.SignedInGamerWeLoadedDataFor != this.SignedInGamersProvider.ApplicationOwnerUser)
            {
                this.UpdateSearchHistory();
            }
        }

        private void UpdateSearchHistory()
        {
            this.SearchHistoryDataRepository.GetSearchHistory(
                result =>
                {
                    this.SignedInGamerWeLoadedDataFor = this.SignedInGamersProvider.ApplicationOwnerUser;

                    // A null result clears the tiles and returns without raising the data-loaded
                    // event.
                    if (result == null)
                    {
                        this.SearchPivotItemViewModels = null;
                        return;
                    }

                    var searchItems = new List<SearchPivotItemViewModel>();

                    // Always seven slots: e.g. three saved queries give three query tiles from IoC
                    // followed by four Empty placeholders; queries past the seventh are dropped.
                    for (int i = 0; i < 7; i++)
                    {
                        if (result.Count > i)
                        {
                            var searchItem = IoC.Get<SearchPivotItemViewModel>();
                            searchItem.SearchQuery = result[i];
                            searchItems.Add(searchItem);
                        }
                        else
                        {
                            searchItems.Add(SearchPivotItemViewModel.Empty());
                        }
                    }

                    this.SearchPivotItemViewModels = searchItems;

                    this.RaiseOnDataLoadedEvent();

                    // Asks for focus to be reapplied when the stored count is larger than the new
                    // result count.
                    if (this.previousSearchItemCount > result.Count)
                    {
                        this.Messenger.Send(new ReapplyFocusOnSearchPivot());
                    }

                    this.previousSearchItemCount = this.SearchPivotItemViewModels.Count;
                });
        }
    }

    /// <summary>
    /// Message with no data, sent to ask for focus to be reapplied on the search pivot.
    /// </summary>
    public class ReapplyFocusOnSearchPivot
    {

    }
}
