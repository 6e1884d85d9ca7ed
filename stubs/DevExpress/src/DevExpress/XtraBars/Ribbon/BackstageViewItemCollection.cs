// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.Collections.ObjectModel;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>The items of an application menu, in the order it shows them.</summary>
public class BackstageViewItemCollection : Collection<BackstageViewItemBase>
{
	private readonly BackstageViewControl owner;

	internal BackstageViewItemCollection(BackstageViewControl owner) { this.owner = owner; }

	public void AddRange(BackstageViewItemBase[] items)
	{
		foreach (var item in items) Add(item);
	}

	protected override void InsertItem(int index, BackstageViewItemBase item)
	{
		base.InsertItem(index, item);
		item.Control = owner;
		owner.ItemChanged();
	}
}
