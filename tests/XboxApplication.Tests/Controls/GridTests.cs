/*
 * Checks the grid-layout controls through the Ui helper. Each grid should show one tile per slot
 * and keep its More button collapsed until the items outnumber the slots. Each grid should also
 * keep focus, or place it, inside itself. ItemTemplate and ItemsSource are set by reflection so
 * that one theory body serves all three grid types. Every test shows the grid as the root visual
 * and pumps the dispatcher before it reads texts or focus.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Controls.GridLayout;
using Microsoft.Xbox.Samples.Video.Services.Messages;
using Xunit;

namespace XboxApplication.Tests.Controls
{
    public class GridTests
    {
        public GridTests()
        {
            Ui.Prepare();
        }

        /// <summary>
        /// The second value is the number of tiles the grid shows. With exactly that many items, no
        /// More button appears.
        /// </summary>
        public static IEnumerable<object[]> Grids()
        {
            yield return new object[] { new FourByTwoGrid(), 8 };
            yield return new object[] { new LargeAndTwoByTwoGrid(), 5 };
            yield return new object[] { new CustomAndSevenGrid(), 7 };
        }

        [Theory]
        [MemberData(nameof(Grids))]
        public void SlotsFillAndMoreSendsTheOverflowPageWithTheList(Control grid, int slots)
        {
            grid.GetType().GetProperty("ItemTemplate").SetValue(grid, Ui.Template("<Button Content='{Binding}' />"));
            var itemsSource = grid.GetType().GetProperty("ItemsSource");
            var full = Enumerable.Range(0, slots).Select(i => "item" + i).ToList();
            itemsSource.SetValue(grid, full);
            Ui.Show(grid);
            var more = Ui.Find<Button>(grid, b => b.Name == "btnMore");

            Assert.Equal(full, Ui.Texts(grid));
            Assert.Equal(Visibility.Collapsed, more.Visibility);

            // This is one item past the slot count. The grid keeps its full tiles and adds More
            // with the total count: 8 slots and 9 items read item0 to item7, then More, then 9.
            var overflow = full.Concat(new[] { "extra" }).ToList();
            itemsSource.SetValue(grid, overflow);
            Assert.Equal(full.Concat(new[] { "More", (slots + 1).ToString() }), Ui.Texts(grid));

            NavigateToMessage sent = null;
            // Pressing A on the focused More button should send a navigation to the overflow page.
            // Assert.Same requires it to carry the very list object that was bound.
            Messenger.Default.Register<NavigateToMessage>(this, m => sent = m);
            more.Focus();
            Ui.Press(GamePadButton.A);
            Messenger.Default.Unregister<NavigateToMessage>(this);
            Assert.Equal(Pages.MoreOverflowPage, sent.PageSourceUri);
            Assert.Same(overflow, ((MorePageData)sent.Data).List);
        }

        [Theory]
        [MemberData(nameof(Grids))]
        public void FocusStaysInTheGridWhenTheRememberedTileIsGone(Control grid, int slots)
        {
            var itemTemplate = grid.GetType().GetProperty("ItemTemplate");
            itemTemplate.SetValue(grid, Ui.Template("<StackPanel><Button Content='{Binding}' /><Button Content='info' /></StackPanel>"));
            grid.GetType().GetProperty("ItemsSource").SetValue(grid, Enumerable.Range(0, slots).Select(i => "item" + i).ToList());
            Ui.Show(grid);
            // Focuses the last tile's item button, then simulates leaving the page and coming
            // back, so the grid has a remembered tile. The template swap below rebuilds the tiles
            // without the info buttons, so the remembered element no longer exists.
            Ui.Find<Button>(grid, b => "item" + (slots - 1) == (string)b.Content).Focus();
            Messenger.Default.Send(new NavigatingMessage());
            Messenger.Default.Send(new NavigatedMessage(null));

            itemTemplate.SetValue(grid, Ui.Template("<Button Content='{Binding}' />"));
            grid.Focus();
            Ui.Pump();
            Assert.True(grid.ContainsFocus());
        }

        [Fact]
        public void FocusOnTheGridGoesToItsFirstTile()
        {
            var grid = new LargeAndTwoByTwoGrid { ItemTemplate = Ui.Template("<Button Content='{Binding}' />"), ItemsSource = new[] { "first", "second" } };
            Ui.Show(grid);

            grid.Focus();
            Ui.Pump();
            Assert.Equal("first", Ui.Focused);
        }
    }
}
