// Stand-in for DevExpress XtraEditors Controls (not served by any registry): only the members the program's files call.
using System.ComponentModel;

namespace DevExpress.XtraEditors.Controls;

public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

public class ChangingEventArgs : CancelEventArgs
{
	public ChangingEventArgs(object newValue) { NewValue = newValue; }
	public object NewValue { get; set; }
}
