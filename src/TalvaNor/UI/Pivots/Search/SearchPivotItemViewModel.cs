/*
 * Holds a search query for a pivot item and, when its command runs, sends a navigate-to-search
 * message that carries the query.
 */
namespace TalvaNor.UI.Pivots.Search
{
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;
    using Microsoft.Xbox.Samples.Video.Services.Messages;
    using Microsoft.Xbox.Samples.Video.UI;

    public class SearchPivotItemViewModel : CoreViewModel, IShouldBeAVisibleElement
    {
        string searchQuery;

        public string SearchQuery
        {
            get { return searchQuery; }
            set
            {
                searchQuery = value;
                this.RaisePropertyChanged("SearchQuery");
            }
        }

        /// <summary>
        /// The query is read when the command executes, not when the command is created.
        /// </summary>
        public ICommand DisplaySearchCommand
        {
            get
            {
                // A new command is returned on each get.
                return new RelayCommand(() => this.MessengerInstance.Send(new NavigateToMessage(Pages.SearchPage, this.SearchQuery)));
            }
        }

        public bool ShouldBeVisible
        {
            get
            {
                // The pivot item is shown only while the query is neither null nor empty.
                return !string.IsNullOrEmpty(this.SearchQuery);
            }
        }

        /// <summary>
        /// Each call returns a new instance whose query is null, so ShouldBeVisible is false until
        /// a query is set.
        /// </summary>
        public static SearchPivotItemViewModel Empty()
        {
            return new SearchPivotItemViewModel();
        }
    }
}
