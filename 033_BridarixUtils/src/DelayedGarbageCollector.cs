using System;
using System.Threading;

namespace Bridarix.Utils
{
    /// <summary>
    /// Collects garbage a short while after the last trigger (closing a document releases a whole
    /// control tree; several triggers in a row give one collection).
    /// </summary>
    public static class DelayedGarbageCollector
    {
        private const int DelayMs = 2000;
        private static readonly Timer timer = new Timer(_ => GC.Collect(), null, Timeout.Infinite, Timeout.Infinite);

        public static void Trigger()
        {
            timer.Change(DelayMs, Timeout.Infinite);
        }
    }
}
