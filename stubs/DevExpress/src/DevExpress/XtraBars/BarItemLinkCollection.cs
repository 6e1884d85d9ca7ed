// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.XtraBars;

/// <summary>The links of a ribbon page group, menu, sub-item or toolbar.</summary>
public class BarItemLinkCollection : Collection<BarItemLink>
{
	internal BarItemLinkCollection(object owner) { Owner = owner; }

	internal object Owner { get; }
	internal event LinksChangedEventHandler Changed;

	public BarItemLink Add(BarItem item) => Insert(Count, item);

	public BarItemLink Add(BarItem item, bool beginGroup)
	{
		var link = Add(item);
		link.BeginGroup = beginGroup;
		return link;
	}

	public BarItemLink Insert(int index, BarItem item)
	{
		var link = item.CreateLink(this);
		Insert(index, link);
		return link;
	}

	public void Remove(BarItem item)
	{
		foreach (var l in this.Where(l => l.Item == item).ToList()) Remove(l);
	}

	protected override void InsertItem(int index, BarItemLink link)
	{
		link.Owner = this;
		base.InsertItem(index, link);
		Changed?.Invoke(new CollectionChangeEventArgs(CollectionChangeAction.Add, link));
	}

	protected override void RemoveItem(int index)
	{
		var link = this[index];
		base.RemoveItem(index);
		Changed?.Invoke(new CollectionChangeEventArgs(CollectionChangeAction.Remove, link));
	}

	protected override void ClearItems()
	{
		while (Count > 0) RemoveItem(Count - 1);
	}
}
