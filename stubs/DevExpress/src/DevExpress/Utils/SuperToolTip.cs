// Stand-in for DevExpress Utils (not served by any registry): only the members the program's files call.
using System;
using System.Linq;

namespace DevExpress.Utils;

/// <summary>A tooltip made of a title and text lines.</summary>
public class SuperToolTip
{
	public ToolTipItemCollection Items { get; } = new ToolTipItemCollection();
	public DefaultBoolean AllowHtmlText { get; set; }

	/// <summary>The lines of the tooltip, as plain text.</summary>
	public override string ToString() => string.Join(Environment.NewLine, Items.Select(i => i.Text));
}
