// Stand-in for DevExpress Utils (not served by any registry): only the members the program's files call.
using System.Collections.ObjectModel;

namespace DevExpress.Utils;

public class ToolTipItemCollection : Collection<ToolTipItem>
{
	public ToolTipItem Add(string text)
	{
		var item = new ToolTipItem { Text = text };
		Add(item);
		return item;
	}

	public ToolTipTitleItem AddTitle(string text)
	{
		var item = new ToolTipTitleItem { Text = text };
		Add(item);
		return item;
	}
}
