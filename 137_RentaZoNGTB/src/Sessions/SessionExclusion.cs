using System;

namespace RentaZo.NGTB.Sessions;

// Enforces the session rules for one glossary: any number of read sessions, at most one
// interactive edit session, and an exclusive (bulk-import, bulk-edit or maintenance)
// session only when nothing else is open.
internal sealed class SessionExclusion
{
    private readonly object _lock = new();
    private int _readers;
    private int _interactive;
    private int _exclusive;

    public IDisposable AcquireRead()
    {
        lock (_lock)
        {
            if (_exclusive > 0)
            {
                throw new SessionExclusionException(
                    "Cannot open a read session while a bulk-import, bulk-edit, or maintenance session is active.");
            }
            _readers++;
        }
        // The counter is already raised when this returns; disposing the returned object is the
        // only way to lower it again.
        return new Releaser(this, Kind.Read);
    }

    public IDisposable AcquireWrite()
    {
        lock (_lock)
        {
            if (_exclusive > 0)
            {
                throw new SessionExclusionException(
                    "Cannot open an interactive edit session while a bulk-import, bulk-edit, or maintenance session is active.");
            }
            if (_interactive > 0)
            {
                throw new SessionExclusionException(
                    "Cannot open an interactive edit session while another one is active.");
            }
            _interactive++;
        }
        return new Releaser(this, Kind.Interactive);
    }

    public IDisposable AcquireExclusive()
    {
        lock (_lock)
        {
            // Open read sessions block an exclusive session as well, not just writers.
            if (_readers > 0 || _interactive > 0 || _exclusive > 0)
            {
                throw new SessionExclusionException(
                    "Cannot open an exclusive session while other sessions are active.");
            }
            _exclusive++;
        }
        return new Releaser(this, Kind.Exclusive);
    }

    /// <summary>
    /// Counts are not checked against zero here; the Releaser's flag is what keeps a single session
    /// from decrementing twice.
    /// </summary>
    private void Release(Kind kind)
    {
        lock (_lock)
        {
            switch (kind)
            {
                case Kind.Read: _readers--; break;
                case Kind.Interactive: _interactive--; break;
                default: _exclusive--; break;
            }
        }
    }

    private enum Kind { Read, Interactive, Exclusive }

    private sealed class Releaser(SessionExclusion ex, Kind kind) : IDisposable
    {
        /// <summary>
        /// Not synchronised, so only a double Dispose from one thread is guaranteed to be ignored.
        /// </summary>
        private bool _released;
        public void Dispose()
        {
            if (_released) return; // releasing twice has no effect
            _released = true;
            ex.Release(kind);
        }
    }
}

public sealed class SessionExclusionException(string message) : InvalidOperationException(message);
