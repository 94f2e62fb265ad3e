/*
 * Runs work on the UI dispatcher of the current deployment. The BeginInvoke pair calls the
 * delegate at once when already on the UI thread and queues it otherwise, so whether it runs
 * before the caller continues depends on the thread. The AtEndOfUiQueue pair always queues, even
 * from the UI thread, so the work runs after whatever is already pending.
 */
using System;
using System.Windows;

namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    public class DispatcherHelper
    {
        public static void BeginInvoke(Action actionToInvoke)
        {
            if(Deployment.Current.Dispatcher.CheckAccess())
            {
                actionToInvoke();    
            }
            else
            {
                Deployment.Current.Dispatcher.BeginInvoke(actionToInvoke);    
            }
        }

        public static void BeginInvoke(Delegate actionToInvoke, object[] args)
        {
            if (Deployment.Current.Dispatcher.CheckAccess())
            {
                // DynamicInvoke wraps any exception the delegate throws in a
                // TargetInvocationException.
                actionToInvoke.DynamicInvoke(args);
            }
            else
            {
                Deployment.Current.Dispatcher.BeginInvoke(actionToInvoke, args);
            }
        }

        public static void BeginInvokeAtEndOfUiQueue(Action actionToInvoke)
        {
            Deployment.Current.Dispatcher.BeginInvoke(actionToInvoke);   
        }

        public static void BeginInvokeAtEndOfUiQueue(Delegate actionToInvoke, object[] args)
        {
            Deployment.Current.Dispatcher.BeginInvoke(actionToInvoke, args);
        }
    }
}
