/*
 * Code-behind for the search pivot. It subscribes to ReapplyFocusOnSearchPivot messages and, on
 * each one, clears the search list's remembered focus index and focuses the list.
 */
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Controls.GamePad;
using System.Diagnostics.CodeAnalysis;

namespace TalvaNor.UI.Pivots.Search
{
    [SuppressMessage(FxCopCategories.Maintainability, FxCopRules.DoNotIgnoreMethodResults, Justification = "Safe to ignore disposable")]
    public partial class SearchPivotView
    {
        public SearchPivotView()
        {
            InitializeComponent();

            GlobalExtensions.Subscribe<ReapplyFocusOnSearchPivot>(this, OnReapplyFocusOnSearchPivot);
        }

        private void OnReapplyFocusOnSearchPivot(ReapplyFocusOnSearchPivot obj)
        {
            // Queued at the end of the UI dispatcher queue so the reset and focus run after work
            // already queued on the UI thread.
            DispatcherHelper.BeginInvokeAtEndOfUiQueue(() => { 
                this.SearchList.SetValue(GamePadFocusManager.FocusIndexProperty, -1);
                this.SearchList.Focus();
            });
        }
    }
}
