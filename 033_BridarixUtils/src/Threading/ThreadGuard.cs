using System;
using System.Threading;

namespace Bridarix.Utils.Threading
{
    /// <summary>Counts the activity scopes open on an object; disposal is refused while any is open.</summary>
    public sealed class ThreadGuard
    {
        private int ilkActivities;
        private bool ilkDisposing;

        private long ilkLastAccessedTicks = DateTime.Now.Ticks;

        public DateTime LastAccessed { get => new DateTime(ilkLastAccessedTicks, DateTimeKind.Local); private set => ilkLastAccessedTicks = value.Ticks; }

        public void Touch() => LastAccessed = DateTime.Now;

        public ActivityScope GetActivityScope()
        {
            lock (this)
            {
                if (ilkDisposing) throw new ObjectDisposedException(nameof(ThreadGuard));
                ilkActivities++;
            }
            Touch();
            return new ActivityScope(this);
        }

        public bool TryEnterDispose()
        {
            lock (this) return ilkActivities == 0;
        }

        public void DisposeFinished()
        {
            lock (this) ilkDisposing = true;
        }

        public sealed class ActivityScope : IDisposable
        {
            private ThreadGuard tg;
            private bool dontUpdateTimestamp; // registered wire member (167); nothing sets it here

            internal ActivityScope(ThreadGuard guard) { tg = guard; }

            public void Dispose()
            {
                ThreadGuard guard = Interlocked.Exchange(ref tg, null);
                if (guard != null) lock (guard) guard.ilkActivities--;
            }
        }
    }
}
