// Stand-in for DevExpress XtraEditors Controls (not served by any registry): only the members the program's files call.
using System;

namespace DevExpress.XtraEditors.Controls;

public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

public class ButtonPressedEventArgs : EventArgs
{
	public ButtonPressedEventArgs(EditorButton button) { Button = button; }
	public EditorButton Button { get; }
}
