// Stand-in for DevExpress XtraEditors Controls (not served by any registry): only the members the program's files call.
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls;

/// <summary>A button shown inside an editor.</summary>
public class EditorButton
{
	public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation,
		Image image, KeyShortcut shortcut, AppearanceObject appearance, string toolTip, object tag, SuperToolTip superTip, bool enableImageTransparency)
	{
		Kind = kind; Caption = caption; Enabled = enabled; Visible = visible; Image = image;
	}

	public ButtonPredefines Kind { get; set; }
	internal string Caption { get; }
	internal bool Enabled { get; }
	internal bool Visible { get; }
	internal Image Image { get; }
}
