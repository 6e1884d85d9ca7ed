using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	/// <summary>
	/// Updates of status bar items (held by no part; written from its callers: the translation, project and TM
	/// editing views and the dashboard). An update may come from any thread: it runs on the thread of the status
	/// strip that owns the item, and an unchanged value is not set again, so the strip does not flicker.
	/// </summary>
	public static class StatusbarHelper
	{
		public static void UpdateStatusStripItemText(ToolStripItem item, string text)
		{
			onOwnerThread(item, () => { if (item.Text != text) item.Text = text; });
		}

		/// <summary>Sets the text and shows it whole in the tooltip, for an item too narrow to show it all.</summary>
		public static void UpdateStatusStripItemTextExpand(ToolStripItem item, string text)
		{
			onOwnerThread(item, () => { if (item.Text != text) item.Text = text; item.ToolTipText = text; });
		}

		public static void UpdateStatusStripItemIcon(ToolStripItem item, Image icon)
		{
			onOwnerThread(item, () => { if (item.Image != icon) item.Image = icon; });
		}

		public static void UpdateStatusStripItemToolTipText(ToolStripItem item, string toolTipText)
		{
			onOwnerThread(item, () => item.ToolTipText = toolTipText);
		}

		public static void UpdateStatusStripItemVisible(ToolStripItem item, bool visible)
		{
			onOwnerThread(item, () => { if (item.Available != visible) item.Available = visible; });
		}

		private static void onOwnerThread(ToolStripItem item, MethodInvoker update)
		{
			if (item == null)
				return;
			ToolStrip owner = item.Owner;
			if (owner != null && owner.IsHandleCreated && owner.InvokeRequired)
				owner.BeginInvoke(update);
			else
				update();
		}
	}
}
