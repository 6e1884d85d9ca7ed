using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Utils.Gui.CommonControls
{
	/// <summary>
	/// A combo box whose drop-down is a list of check boxes; the box shows the checked items
	/// joined by ValueSeparator, or EmptyText when none is checked.
	/// </summary>
	public class CheckedComboBox : ComboBox
	{
		private readonly CheckedListBox list = new CheckedListBox { BorderStyle = BorderStyle.None, IntegralHeight = false };
		private readonly ToolStripDropDown popup = new ToolStripDropDown { Padding = Padding.Empty };

		public event ItemCheckEventHandler ItemCheck;

		/// <summary>Whether the user may uncheck the last checked item.</summary>
		public bool CanUnselectAllItems { get; set; } = true;

		public bool CheckOnClick
		{
			get { return list.CheckOnClick; }
			set { list.CheckOnClick = value; }
		}

		public string EmptyText { get; set; } = "";

		/// <summary>Index of the item that stands for all items: while it is checked, the box shows it alone (-1: none).</summary>
		public int ShowAllItemIndex { get; set; } = -1;

		public string ValueSeparator { get; set; } = ", ";

		public CheckedListBox.CheckedIndexCollection CheckedIndices
		{
			get
			{
				syncItems();
				return list.CheckedIndices;
			}
		}

		public CheckedComboBox()
		{
			popup.Items.Add(new ToolStripControlHost(list) { Padding = Padding.Empty, AutoSize = false });
			list.ItemCheck += onListItemCheck;
		}

		public void SetItemChecked(int index, bool value)
		{
			syncItems();
			list.SetItemChecked(index, value);
		}

		protected override void OnDropDown(System.EventArgs e)
		{
			base.OnDropDown(e);
			syncItems();
			ToolStripItem host = popup.Items[0];
			host.Size = new System.Drawing.Size(Width, System.Math.Min(list.ItemHeight * System.Math.Max(Items.Count, 1) + 4, 300));
			BeginInvoke((MethodInvoker)delegate
			{
				DroppedDown = false;
				popup.Show(this, 0, Height);
			});
		}

		// The check states live in the drop-down list, which follows the box's own Items.
		private void syncItems()
		{
			if (list.Items.Count == Items.Count && Enumerable.Range(0, Items.Count).All(i => Equals(list.Items[i], Items[i])))
				return;
			list.Items.Clear();
			foreach (object item in Items)
				list.Items.Add(item);
		}

		private void onListItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (!CanUnselectAllItems && e.NewValue == CheckState.Unchecked && list.CheckedIndices.Count == 1 && list.CheckedIndices[0] == e.Index)
				e.NewValue = CheckState.Checked;
			ItemCheck?.Invoke(this, e);

			List<int> checkedIndices = list.CheckedIndices.Cast<int>().Where(i => i != e.Index).ToList();
			if (e.NewValue == CheckState.Checked)
				checkedIndices.Add(e.Index);
			checkedIndices.Sort();
			if (checkedIndices.Contains(ShowAllItemIndex))
				shown = GetItemText(Items[ShowAllItemIndex]);
			else
				shown = checkedIndices.Count == 0 ? EmptyText : string.Join(ValueSeparator, checkedIndices.Select(i => GetItemText(Items[i])));
			Text = shown;
			Invalidate();
		}

		// What the box shows; an owner-drawn box draws it in its edit part itself, as a drop-down list box keeps no text
		// beside its items.
		private string shown;

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			string text = e.Index < 0 || (e.State & DrawItemState.ComboBoxEdit) != 0 ? shown ?? EmptyText : GetItemText(Items[e.Index]);
			TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
			base.OnDrawItem(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				popup.Dispose();
			base.Dispose(disposing);
		}
	}
}
