using System;
using System.Threading;

namespace Bridarix.Utils.Threading
{
    /// <summary>Counts the activity scopes open on an object; disposal is refused while any is open.</summary>
    public sealed class ThreadGuard
    {
        private int m_Active;
        private bool m_Disposed;

        public DateTime LastAccessed { get; private set; } = DateTime.Now;

        public void Touch() => LastAccessed = DateTime.Now;

        public ActivityScope GetActivityScope()
        {
            lock (this)
            {
                if (m_Disposed) throw new ObjectDisposedException(nameof(ThreadGuard));
                m_Active++;
            }
            Touch();
            return new ActivityScope(this);
        }

        public bool TryEnterDispose()
        {
            lock (this) return m_Active == 0;
        }

        public void DisposeFinished()
        {
            lock (this) m_Disposed = true;
        }

        public sealed class ActivityScope : IDisposable
        {
            private ThreadGuard m_Guard;

            internal ActivityScope(ThreadGuard guard) { m_Guard = guard; }

            public void Dispose()
            {
                ThreadGuard guard = Interlocked.Exchange(ref m_Guard, null);
                if (guard != null) lock (guard) guard.m_Active--;
            }
        }
    }
}
