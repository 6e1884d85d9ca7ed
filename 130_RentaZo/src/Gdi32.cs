using System;
using System.Runtime.InteropServices;

/// <summary>
/// GDI calls of gdi32.dll.
/// </summary>
public static class Gdi32
{
    [DllImport("gdi32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool DeleteObject(IntPtr hObject);
}
