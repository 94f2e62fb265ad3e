/*
 * Gamepad-focus helpers for pages. One clears a ContinuousList's remembered focus index. The other
 * focuses a control immediately if the view model has loaded, and otherwise one second after the
 * next data-loaded event.
 */
using System;
using System.Windows;
using Microsoft.Xbox.Controls;
using Microsoft.Xbox.Samples.Video.Common.Helpers;
using Microsoft.Xbox.Samples.Video.Controls.GamePad;
using Microsoft.Xbox.Samples.Video.UI;

namespace TalvaNor.UI
{
    public static class PageExtensions
    {
        public static void ResetContinuousListFocusIndex(this ContinuousList list)
        {
            if (list == null)
            {
                return;
            }

            // -1 clears the remembered index; a null list is ignored.
            list.SetValue(GamePadFocusManager.FocusIndexProperty, -1);
        }

        public static void DelayFocusOnContinuousList(this CoreView view, FrameworkElement control)
        {
            if (view.ViewModel.HasLoaded)
            {
                GamePadFocusManager.FocusOn(control);
            }
            else
            {
                // The handler is declared before it is assigned so the lambda can refer to itself
                // and unsubscribe.
                EventHandler handler = null;
                handler = (sender, e) =>
                {
                    // Removed on first use, so the focus is applied once and the control is let go.
                    view.ViewModel.OnDataLoaded -= handler;
                    DispatcherTimerHelper.On(TimeSpan.FromSeconds(1D), () =>
                    {
                        GamePadFocusManager.FocusOn(control);
                    });
                };
                view.ViewModel.OnDataLoaded += handler;
            }
        }
    }
}
