/*
 * Pairs a Font with a script cache handle that starts as IntPtr.Zero. An explicit Dispose frees
 * the cache through UniScribe.ScriptFreeCache and suppresses finalization, while the finalizer
 * only marks the object disposed.
 */
using System;
using System.Drawing;

public class UniscribeFont
{
    #region Disposable
    private bool _disposed;

    ~UniscribeFont()
    {
        dispose(false);
    }
    public void Dispose()
    {
        dispose(true);
    }

    protected virtual void dispose(bool disposing)
    {
        // The _disposed flag turns repeat calls into no-ops.
        if (_disposed)
        {
            return;
        }
        if (disposing)
        {
            UniScribe.ScriptFreeCache(ref scriptCache);
            GC.SuppressFinalize(this);
        }
        _disposed = true;
    }
    #endregion

    public Font font;
    public IntPtr scriptCache;

    public UniscribeFont(Font f)
    {
        font = f;
        scriptCache = IntPtr.Zero;
    }

    public int LineHeight()
    {
        return font.Height;
    }
}
