using System;
using System.Runtime.InteropServices;
using Uniscribe;

#region Unmanaged structs
// Out param for SITE_GetCharFlags and supplemental charflag function
[StructLayout(LayoutKind.Sequential)]
public struct GOffset
{
    int du;
    int dv;
}

[StructLayout(LayoutKind.Sequential)]
public struct ScriptItem
{
    public int iCharPos;
    public ScriptAnalysis analysis;
}

/// <summary>
/// lfFaceName is a fixed 32-character buffer. CharSet.Auto makes it Unicode on current Windows.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public struct LOGFONT
{
    private const int LF_FACESIZE = 32;
    public int lfHeight;        // Declared as long in wingdi.h
    public int lfWidth;         // LONG
    public int lfEscapement;    // LONG
    public int lfOrientation;   // LONG
    public int lfWeight;        // LONG
    public byte lfItalic;       // UCHAR
    public byte lfUnderline;    // UCHAR
    public byte lfStrikeOut;    // UCHAR
    public byte lfCharSet;      // UCHAR
    public byte lfOutPrecision; // UCHAR
    public byte lfClipPrecision;// UCHAR
    public byte lfQuality;      // UCHAR
    public byte lfPitchAndFamily; // UCHAR
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LF_FACESIZE)]
    public string lfFaceName;
}
#endregion

#region Unmanaged Constants
/// <summary>
/// Extended window style flags for CreateParams.ExStyle.
/// </summary>
public struct WS
{
    //source msdn
    internal const int WS_EX_TRANSPARENT = 0x00000020;
    internal const int WS_EX_TOOLWINDOW = 0x00000080;
    internal const int WS_EX_LAYERED = 0x00080000;
    internal const int WS_EX_NOACTIVATE = 0x08000000;
}

// Keys from RTF Edit Control messages 
[Flags]
internal enum KeyState
{
    LeftMouse = 0x01,
    RightMouse = 0x02,
    ShiftKey = 0x04,
    CtrlKey = 0x08,
    MiddleMouse = 0x010,
    AltKey = 0x020,
}

public enum WM : int
{
    WM_CREATE = 0x0001,
    WM_DESTROY = 0x0002,
    WM_MOVE = 0x0003,
    WM_SIZE = 0x0005,
    WM_SETFOCUS = 0x0007,
    WM_KILLFOCUS = 0x0008,
    WM_SETREDRAW = 0x000B,
    WM_GETTEXT = 0x000D,
    WM_GETTEXTLENGTH = 0x000E,
    WM_PAINT = 0x000F,
    WM_ERASEBKGND = 0x0014,
    WM_SETCURSOR = 0x0020,
    WM_MOUSEACTIVATE = 0x0021,
    WM_GETOBJECT = 0x003D,
    WM_WINDOWPOSCHANGING = 0x0046,
    WM_WINDOWPOSCHANGED = 0x0047,
    WM_INPUTLANGCHANGE = 0x0051,
    WM_STYLECHANGING = 0x007C,
    WM_STYLECHANGED = 0x007D,
    WM_NCCREATE = 0x0081,
    WM_NCCALCSIZE = 0x0083,
    WM_NCHITTEST = 0x0084,
    WM_NCPAINT = 0x0085,
    WM_GETDLGCODE = 0x0087,
    WM_NCMOUSEMOVE = 0x00A0,
    WM_NCXBUTTONDBLCLK = 0x00AD,

    EM_GETSEL = 0x00B0,
    EM_SETSEL = 0x00B1,
    EM_GETLINECOUNT = 0x00BA,
    EM_LINEINDEX = 0x00BB,
    EM_REPLACESEL = 0x00C2,
    EM_LINEFROMCHAR = 0x00C9,
    EM_GETFIRSTVISIBLELINE = 0x00CE,
    EM_POSFROMCHAR = 0x00D6,

    WM_KEYDOWN = 0x0100,
    WM_KEYUP = 0x0101,
    WM_CHAR = 0x0102,
    WM_DEADCHAR = 0x0103,
    WM_SYSKEYDOWN = 0x0104,
    WM_SYSKEYUP = 0x0105,
    WM_SYSCHAR = 0x0106,
    WM_SYSDEADCHAR = 0x0107,
    WM_UNICHAR = 0x0109,
    WM_MOUSEMOVE = 0x0200,
    WM_LBUTTONDOWN = 0x0201,
    WM_LBUTTONUP = 0x0202,
    WM_LBUTTONDBLCLK = 0x0203,
    WM_RBUTTONDOWN = 0x0204,
    WM_RBUTTONUP = 0x0205,
    WM_RBUTTONDBLCLK = 0x0206,
    WM_MBUTTONDOWN = 0x0207,
    WM_MBUTTONUP = 0x0208,
    WM_MBUTTONDBLCLK = 0x0209,
    WM_MOUSEWHEEL = 0x020A,
    WM_MOUSELEAVE = 0x02A3,
    WM_CUT = 0x0300,
    WM_COPY = 0x0301,
    WM_PASTE = 0x0302,
    WM_USER = 0x0400,

    /// <summary>
    /// Rich edit messages are offsets from WM_USER.
    /// </summary>
    EM_EXGETSEL = WM_USER + 52,
    EM_EXLIMITTEXT = WM_USER + 53,
    EM_EXLINEFROMCHAR = WM_USER + 54,
    EM_EXSETSEL = WM_USER + 55,
    EM_GETCHARFORMAT = WM_USER + 58,
    EM_SETBKGNDCOLOR = WM_USER + 67,
    EM_SETEVENTMASK = WM_USER + 69,
    EM_SETOLECALLBACK = WM_USER + 70,
    EM_STREAMOUT = WM_USER + 74,
    EM_GETTEXTRANGE = WM_USER + 75,
    EM_SETOPTIONS = WM_USER + 77,
    EM_AUTOURLDETECT = WM_USER + 91,
    EM_GETLANGOPTIONS = WM_USER + 121,
    EM_SETZOOM = WM_USER + 225,

    OCM_NOTIFY = 0x204E,
    OCM_COMMAND = 0x2111
}
#endregion

#region Other stuff
public struct USPErrors
{
    /// <summary>
    /// Uniscribe returns this HRESULT when the font has no glyphs for the script.
    /// </summary>
    public const int USP_E_SCRIPT_NOT_IN_FONT = unchecked((int)0x80040200);

}

[StructLayout(LayoutKind.Sequential)]
public struct CHARRANGE
{
    public int cpMin;
    public int cpMax;
}

[StructLayout(LayoutKind.Sequential)]
public struct NMHDR
{
    public IntPtr hwndFrom;
    public UIntPtr idFrom;
    public uint code;
}

// structure used to request EM_GETTEXTRANGE messages
[StructLayout(LayoutKind.Sequential)]
public struct TEXTRANGE
{
    public CHARRANGE chrg;
    /// <summary>
    /// The caller must allocate this buffer with room for the text plus a terminator.
    /// </summary>
    public IntPtr lpstrText; // owner must allocate enough space to hold the copied text
}

[StructLayout(LayoutKind.Sequential)]
public struct ABC
{
    public int AbcA;
    public uint AbcB;
    public int AbcC;
}

[StructLayout(LayoutKind.Sequential)]
public struct CURSORINFO
{
    /// <summary>
    /// cbSize must be set before the call, or GetCursorInfo fails.
    /// </summary>
    public Int32 cbSize;        // Specifies the size, in bytes, of the structure.
    // The caller must set this to Marshal.SizeOf(typeof(CURSORINFO)).
    public Int32 flags;         // Specifies the cursor state. This parameter can be one of 
    // the following values:
    //    0             The cursor is hidden.
    //    CURSOR_SHOWING    The cursor is showing.
    public IntPtr hCursor;          // Handle to the cursor. 
    public POINT ptScreenPos;       // A POINT structure that receives the screen coordinates of the cursor. 

}
#endregion
