// Stands in for the console SDK's grid focus helper: the direction keys move focus between the
// controls of a grid by their rows and columns (to the nearest one in that direction).
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Microsoft.Xbox.Input
{
    public class GridFocusHelper
    {
        public static readonly DependencyProperty IsFocusTargetProperty =
            DependencyProperty.RegisterAttached("IsFocusTarget", typeof(bool), typeof(GridFocusHelper), new PropertyMetadata(false, OnIsFocusTargetChanged));

        private static readonly DependencyProperty HelperProperty =
            DependencyProperty.RegisterAttached("Helper", typeof(GridFocusHelper), typeof(GridFocusHelper), new PropertyMetadata(null));

        private readonly Grid grid;

        public GridFocusHelper(Grid grid)
        {
            this.grid = grid;
            grid.KeyDown += this.OnKeyDown;
        }

        public static bool GetIsFocusTarget(Grid grid)
        {
            return (bool)grid.GetValue(IsFocusTargetProperty);
        }

        public static void SetIsFocusTarget(Grid grid, bool value)
        {
            grid.SetValue(IsFocusTargetProperty, value);
        }

        private static void OnIsFocusTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as Grid;
            var helper = grid == null ? null : (GridFocusHelper)grid.GetValue(HelperProperty);
            if (grid != null && (bool)e.NewValue && helper == null)
            {
                grid.SetValue(HelperProperty, new GridFocusHelper(grid));
            }
            else if (helper != null && !(bool)e.NewValue)
            {
                grid.KeyDown -= helper.OnKeyDown;
                grid.ClearValue(HelperProperty);
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            int rowStep = e.Key == Key.Down ? 1 : e.Key == Key.Up ? -1 : 0;
            int columnStep = e.Key == Key.Right ? 1 : e.Key == Key.Left ? -1 : 0;
            var current = this.ChildHolding(FocusManager.GetFocusedElement() as UIElement);
            if (e.Handled || (rowStep == 0 && columnStep == 0) || current == null)
            {
                return;
            }

            int row = Grid.GetRow(current), column = Grid.GetColumn(current);
            var target = this.grid.Children.OfType<Control>()
                .Where(c => c != current && c.IsEnabled && c.Visibility == Visibility.Visible)
                .Where(c => rowStep != 0
                    ? Grid.GetColumn(c) == column && Math.Sign(Grid.GetRow(c) - row) == rowStep
                    : Grid.GetRow(c) == row && Math.Sign(Grid.GetColumn(c) - column) == columnStep)
                .OrderBy(c => Math.Abs(Grid.GetRow(c) - row) + Math.Abs(Grid.GetColumn(c) - column))
                .FirstOrDefault();
            if (target != null && target.Focus())
            {
                e.Handled = true;
            }
        }

        private FrameworkElement ChildHolding(UIElement element)
        {
            for (; element != null; element = element.VisualParent)
            {
                if (element.VisualParent == this.grid)
                {
                    return element as FrameworkElement;
                }
            }

            return null;
        }
    }
}
