using System.Runtime.InteropServices;

/// <summary>
/// Win32 POINT: screen or client coordinates in pixels.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct POINT
{
    public int x;
    public int y;
}
