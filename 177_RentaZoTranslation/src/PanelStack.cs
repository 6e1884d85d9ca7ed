using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

// A status bar item's stack of messages (held by no part; written from its callers, MessageChanger and 177's older
// TranslationControl): the item shows the message on top, or its default when the stack is empty.
namespace RentaZo.Common.StatusbarHelper
{
	public class PanelStackItem
	{
		public readonly Image Icon;
		public readonly string Text;
		public readonly string ToolTipText;

		public PanelStackItem(Image icon, string text, string toolTipText)
		{
			Icon = icon;
			Text = text;
			ToolTipText = toolTipText;
		}
	}

	public class PanelStack
	{
		private readonly ToolStripItem item;
		private readonly PanelStackItem defaultItem;
		private readonly Stack<PanelStackItem> items = new Stack<PanelStackItem>();

		public PanelStack(ToolStripItem item, Image defaultIcon, string defaultText, string defaultToolTipText)
		{
			this.item = item;
			defaultItem = new PanelStackItem(defaultIcon, defaultText, defaultToolTipText);
			show();
		}

		public void Push(PanelStackItem stackItem)
		{
			lock (items)
				items.Push(stackItem);
			show();
		}

		public void Pop()
		{
			lock (items)
			{
				if (items.Count > 0)
					items.Pop();
			}
			show();
		}

		public void Clear()
		{
			lock (items)
				items.Clear();
			show();
		}

		private void show()
		{
			PanelStackItem top;
			lock (items)
				top = items.Count > 0 ? items.Peek() : defaultItem;
			RentaZo.Controls.StatusbarHelper.UpdateStatusStripItemText(item, top.Text);
			RentaZo.Controls.StatusbarHelper.UpdateStatusStripItemIcon(item, top.Icon);
			RentaZo.Controls.StatusbarHelper.UpdateStatusStripItemToolTipText(item, top.ToolTipText);
		}
	}
}
