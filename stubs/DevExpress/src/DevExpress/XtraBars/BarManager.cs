// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars.ViewInfo;

namespace DevExpress.XtraBars;

/// <summary>Owns the items of a form's bars (for a ribbon: the ribbon's items).</summary>
public class BarManager : Component
{
	private BarSelectionInfo selectionInfo;

	public BarManager() { Items = CreateItems(); }

	internal virtual BarItems CreateItems() => new BarItems(this);

	public event HighlightedLinkChangedEventHandler HighlightedLinkChanged;

	public BarItems Items { get; }
	public Control Form { get; set; }
	public bool UseF10KeyForMenu { get; set; } = true;
	protected internal BarSelectionInfo SelectionInfo => selectionInfo ?? (selectionInfo = CreateSelectionInfo());

	protected virtual BarSelectionInfo CreateSelectionInfo() => new BarSelectionInfo(this);

	/// <summary>Gives the manager a key of its form first; true when it used it (F10 moves to the bars).</summary>
	protected internal virtual bool ProcessCommandKey(Keys key)
	{
		if (key != Keys.F10 || !UseF10KeyForMenu || Form == null) return false;
		Form.SelectNextControl(null, true, true, true, true);
		return true;
	}

	internal void RaiseHighlightedLinkChanged(BarItemLink link) => HighlightedLinkChanged?.Invoke(this, new HighlightedLinkChangedEventArgs(link));
}
