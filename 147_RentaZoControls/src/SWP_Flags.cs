using System;

namespace RentaZo.Controls
{
	/// <summary>
	/// The SetWindowPos flags of the WINDOWPOS message data (held by no part; its caller, TabControlEx's WINDOWPOS,
	/// prints them by name). Values as the Windows API defines them.
	/// </summary>
	[Flags]
	internal enum SWP_Flags : uint
	{
		SWP_NOSIZE = 0x0001,
		SWP_NOMOVE = 0x0002,
		SWP_NOZORDER = 0x0004,
		SWP_NOREDRAW = 0x0008,
		SWP_NOACTIVATE = 0x0010,
		SWP_FRAMECHANGED = 0x0020,
		SWP_SHOWWINDOW = 0x0040,
		SWP_HIDEWINDOW = 0x0080,
		SWP_NOCOPYBITS = 0x0100,
		SWP_NOOWNERZORDER = 0x0200,
		SWP_NOSENDCHANGING = 0x0400,
		SWP_DEFERERASE = 0x2000,
		SWP_ASYNCWINDOWPOS = 0x4000
	}
}
