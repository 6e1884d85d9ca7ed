// Stand-in for DevExpress Utils (not served by any registry): only the members the program's files call.
using System;

namespace DevExpress.Utils;

public class ToolTipControllerShowEventArgs : EventArgs
{
	public SuperToolTip SuperTip { get; set; }
	public ToolTipType ToolTipType { get; set; }
}
