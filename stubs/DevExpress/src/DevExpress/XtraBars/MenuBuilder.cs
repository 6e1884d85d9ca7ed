// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraBars;

/// <summary>Builds WinForms menu entries for a set of links.</summary>
internal static class MenuBuilder
{
	internal static void Fill(ToolStripItemCollection target, IEnumerable<BarItemLink> links)
	{
		target.Clear();
		foreach (var l in links)
		{
			if (l.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
			target.Add(l.Item.CreateMenuItem(l));
		}
	}

	private static readonly List<ToolStripDropDown> open = new List<ToolStripDropDown>();

	internal static void Show(Control at, IEnumerable<BarItemLink> links) => Show(links, m => m.Show(at, new Point(0, at.Height)));

	internal static void Show(IEnumerable<BarItemLink> links, Action<ContextMenuStrip> show)
	{
		var menu = new ContextMenuStrip();
		Fill(menu.Items, links);
		open.Add(menu);
		menu.Closed += (s, e) => open.Remove(menu);
		show(menu);
	}

	internal static void CloseAll()
	{
		foreach (var m in open.ToArray()) m.Close();
	}
}
