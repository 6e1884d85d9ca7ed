/*
 * Exposes user32 caret functions as static P/Invoke methods so a control can create, place, show,
 * hide and destroy the system caret and read or set its blink time.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

public class Win32Caret
{
	[DllImport("user32.dll")]
	[return: MarshalAs(UnmanagedType.Bool)]
	public static extern bool ShowCaret(IntPtr hWnd);


	/// <summary>
	/// Hiding is cumulative in Win32: each HideCaret needs a matching ShowCaret before the caret
	/// reappears.
	/// </summary>
	[DllImport("user32.dll")]
	[return: MarshalAs(UnmanagedType.Bool)]
	public static extern bool HideCaret(IntPtr hWnd);


	[DllImport("user32.dll")]
	[return: MarshalAs(UnmanagedType.Bool)]
	public static extern bool GetCaretPos(out Point lpPoint);


	[DllImport("user32.dll")]
	[return: MarshalAs(UnmanagedType.Bool)]
	public static extern bool SetCaretPos(int X, int Y);


	[DllImport("user32.dll")]
	[return: MarshalAs(UnmanagedType.Bool)]
	public static extern bool CreateCaret(IntPtr hWnd, IntPtr hBitmap, int nWidth, int nHeight);


	[DllImport("user32.dll")]
	[return: MarshalAs(UnmanagedType.Bool)]
	public static extern bool DestroyCaret();


	[DllImport("user32.dll")]
	[return: MarshalAs(UnmanagedType.Bool)]
	public static extern bool SetCaretBlinkTime(uint uMSeconds);


	[DllImport("user32.dll")]
	[return: MarshalAs(UnmanagedType.U4)]
	public static extern uint GetCaretBlinkTime();
}
