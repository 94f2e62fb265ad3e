/*
 * Runs a delegate once the Guide overlay is no longer visible, by polling Guide.IsVisible. The
 * public overload hands the private one, with a call count of 1, to DispatcherTimerHelper.On. The
 * private overload then registers itself again with the count raised by one while the Guide shows,
 * and otherwise queues the delegate at the end of the UI queue.
 */
namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    using System;
    using System.Windows.Threading;
    using Microsoft.Xna.Framework.GamerServices;

    public static class NuiGuideHelper
    {
        public const int BeginInvokeWhenGuideNotVisibleMax = 1200;
        public const int BeginInvokeWhenGuideNotVisibleIntervalInMilliseconds = 500;

        private static DispatcherTimer timerHelper = null;

        public static void ShowTroubleshooting()
        {
            NuiGuide.ShowTroubleShooting();
        }

        public static bool GuideIsVisible()
        {
            return Guide.IsVisible;
        }

        //this function is to handle the case of opening a new page or scrolling to a new video
        //if we open navigate to a new page, we need to wait until the guide is not visible to start streaming
        public static void BeginInvokeWhenGuideNotVisible(Delegate actionToInvoke, params object[] args)
        {
            // The params array is packed as a single element, so it reaches the private overload
            // whole, as its object[] parameter.
            DispatcherTimerHelper.On(
                TimeSpan.FromMilliseconds(BeginInvokeWhenGuideNotVisibleIntervalInMilliseconds),
                new Action<Delegate, object[], int>(BeginInvokeWhenGuideNotVisible),
                new object[] { actionToInvoke, args, 1 }
                );
        }

        private static void BeginInvokeWhenGuideNotVisible(Delegate actionToInvoke, object[] args, int callCount)
        {
            // Once 1200 checks have found the Guide visible, polling stops and the delegate is
            // dropped without running; at one check per 500 ms that is about ten minutes.
            if (callCount > BeginInvokeWhenGuideNotVisibleMax)
            {
                return;
            }

            if (GuideIsVisible())
            {
                DispatcherTimerHelper.On(
                    TimeSpan.FromMilliseconds(BeginInvokeWhenGuideNotVisibleIntervalInMilliseconds),
                    new Action<Delegate, object[], int>(BeginInvokeWhenGuideNotVisible),
                    new object[] { actionToInvoke, args, callCount + 1 }
                    );
            }
            else
            {
                if (timerHelper != null)
                {
                    timerHelper.Stop();
                    timerHelper = null;
                }
                DispatcherHelper.BeginInvokeAtEndOfUiQueue(actionToInvoke, args);
            }
        }
    }
}
