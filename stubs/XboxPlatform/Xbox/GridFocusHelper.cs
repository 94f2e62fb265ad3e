// Stands in for the console SDK's grid focus helper (Microsoft.Xbox.Input): the controller's
// directional buttons move focus between the controls of a grid by their rows and columns.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Microsoft.Xbox.Input
{
    public class GridFocusHelper
    {
        private readonly Grid grid;

        public GridFocusHelper(Grid grid)
        {
            this.grid = grid;
            grid.GamePadButtonDown += this.OnGamePadButtonDown;
        }

        private void OnGamePadButtonDown(object sender, GamePadButtonEventArgs e)
        {
            int rowStep = e.Button == GamePadButton.Up ? -1 : e.Button == GamePadButton.Down ? 1 : 0;
            int columnStep = e.Button == GamePadButton.Left ? -1 : e.Button == GamePadButton.Right ? 1 : 0;
            var focused = this.grid.Children.OfType<Control>().FirstOrDefault(c => c == FocusManager.GetFocusedElement());
            if (focused == null || rowStep + columnStep == 0)
            {
                return;
            }

            // The nearest control in that direction that can take focus, on the same row or column.
            int row = Grid.GetRow(focused);
            int column = Grid.GetColumn(focused);
            var next = this.grid.Children.OfType<Control>()
                .Where(c => (rowStep != 0 ? Grid.GetColumn(c) == column && (Grid.GetRow(c) - row) * rowStep > 0 : Grid.GetRow(c) == row && (Grid.GetColumn(c) - column) * columnStep > 0))
                .OrderBy(c => rowStep != 0 ? (Grid.GetRow(c) - row) * rowStep : (Grid.GetColumn(c) - column) * columnStep)
                .FirstOrDefault(c => c.Visibility == Visibility.Visible && c.IsEnabled);
            if (next != null && next.Focus())
            {
                e.Handled = true;
            }
        }
    }
}
