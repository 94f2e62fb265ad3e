using Microsoft.Xbox.Core;
using System;
using System.Threading;

namespace Microsoft.Xbox.Samples.Video.Common.Helpers
{
    public class ThreadHelper
    {
        ///<summary>
        ///creates a background thread, assigns it to core 4 and starts it. Background threading can be disabled in Settings
        ///</summary>
        public static Thread CreateBackgroundThread(Action threadStart)
        {
            // With background threading off, the work runs synchronously and null is returned, so
            // callers must handle a null thread.
            if (!Settings.IsBackgroundThreadEnabled)
            {
                //just execute sequentially
                threadStart();
                return null;
            }

            Thread thread = new Thread(() =>
            {
                // Affinity is set from inside the new thread, before the work starts.
                RuntimeExtensions.SetThreadProcessorAffinity(Thread.CurrentThread, new[] { 4 });

                threadStart();
            });
            
            thread.Start();

            return thread;
        }
    }
}
