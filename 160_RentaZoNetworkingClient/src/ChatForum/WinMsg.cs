namespace RentaZo.Networking.Client.ChatForum;

/// <summary>
/// Windows message constants that we need hereishly.
/// </summary>
public enum WinMsg {
	WM_PAINT = 15,
	WM_CREATE = 1,
	WM_KEYDOWN = 256,
	WM_KEYUP = 257,
	WM_CHAR = 258,
	WM_SYSCHAR = 262,
	WM_MOUSEMOVE = 512,
	/// <summary>
	/// Members without a value follow the previous one: WM_LBUTTONDOWN is 513, WM_RBUTTONDOWN is
	/// 516.
	/// </summary>
	WM_LBUTTONDOWN,
	WM_LBUTTONUP = 514,
	WM_LBUTTONDBLCLK = 515,
	WM_RBUTTONDOWN,
	WM_RBUTTONUP = 517,
	WM_RBUTTONDBLCLK = 518,
	WM_MBUTTONDOWN = 519,
	WM_MBUTTONUP = 520,
	WM_MBUTTONDBLCLK = 521,
	WM_MOUSELAST = 521
}
