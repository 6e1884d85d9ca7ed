using System;
using System.Runtime.InteropServices;

/// <summary>
/// Calls into Uniscribe (usp10.dll).
/// </summary>
public static class UniScribe
{
    /// <summary>
    /// Frees a script cache and sets the handle back to zero.
    /// </summary>
    [DllImport("usp10.dll")]
    public static extern int ScriptFreeCache(ref IntPtr psc);
}
