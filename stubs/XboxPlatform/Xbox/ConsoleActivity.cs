// Stands in for the console's view of the app's work: the background threads the app starts,
// so that the shell stand-in can wait until the app is idle.
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace XboxPlatform
{
    public static class ConsoleActivity
    {
        private static readonly List<Thread> threads = new List<Thread>();

        public static int RunningBackgroundThreads
        {
            get
            {
                lock (threads)
                {
                    threads.RemoveAll(t => !t.IsAlive);
                    return threads.Count;
                }
            }
        }

        internal static void Track(Thread thread)
        {
            lock (threads)
            {
                threads.Add(thread);
            }
        }
    }
}
