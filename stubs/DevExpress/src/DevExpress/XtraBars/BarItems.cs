// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.XtraBars;

/// <summary>The items of a bar manager.</summary>
public class BarItems : Collection<BarItem>
{
	private readonly BarManager manager;

	internal BarItems(BarManager manager) { this.manager = manager; }

	public event CollectionChangeEventHandler CollectionChanged;

	public BarItem this[string name] => this.FirstOrDefault(i => i.Name == name);

	public void AddRange(BarItem[] items)
	{
		foreach (var i in items) Add(i);
	}

	protected override void InsertItem(int index, BarItem item)
	{
		if (Contains(item)) return;
		base.InsertItem(index, item);
		item.Manager = manager;
		CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, item));
	}

	protected override void RemoveItem(int index)
	{
		var item = this[index];
		base.RemoveItem(index);
		item.Manager = null;
		CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, item));
	}

	protected override void ClearItems()
	{
		foreach (var i in this) i.Manager = null;
		base.ClearItems();
		CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
	}
}
