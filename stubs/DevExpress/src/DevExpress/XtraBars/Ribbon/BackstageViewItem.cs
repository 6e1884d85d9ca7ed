// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon;

public class BackstageViewItem : BackstageViewItemBase
{
	private string caption;

	public event BackstageViewItemEventHandler ItemClick;

	public string Caption { get => caption; set { caption = value; Control?.ItemChanged(); } }
	public Image Glyph { get; set; }
	public SuperToolTip SuperTip { get; set; }

	/// <summary>The item is pressed in its application menu.</summary>
	internal void RaiseItemClick() => ItemClick?.Invoke(this, new BackstageViewItemEventArgs());
}
