// Stand-in for DevExpress XtraBars (not served by any registry): only the members the program's files call.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars;

/// <summary>An item that shows an editor (a combo box, a text box) in the ribbon.</summary>
public class BarEditItem : BarItem
{
	private object editValue;
	private RepositoryItem edit;

	public RepositoryItem Edit { get => edit; set { edit = value; Refresh(); } }
	public int Width { get; set; }
	public AppearanceObject Appearance { get; } = new AppearanceObject();

	public object EditValue
	{
		get => editValue;
		set
		{
			if (Equals(editValue, value)) return;
			editValue = value;
			Refresh();
		}
	}

	internal override BarItemLink CreateLink(BarItemLinkCollection owner) => new BarEditItemLink(this, owner);

	internal override Control CreateControl(BarItemLink link)
	{
		var p = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Tag = link };
		var combo = Edit as RepositoryItemComboBox;
		var box = new ComboBox { Width = Width > 0 ? Width : 120, MaxDropDownItems = Math.Max(1, combo?.DropDownRows ?? 8) };
		box.DropDown += (s, e) => { box.Items.Clear(); if (combo != null) box.Items.AddRange(combo.Items.ToArray()); };
		box.SelectionChangeCommitted += (s, e) => Change(box.SelectedItem);
		box.TextUpdate += (s, e) => Change(box.Text);
		box.KeyDown += (s, e) => Edit?.RaiseKeyDown(this, e);
		p.Controls.Add(box);
		foreach (var button in (Edit as RepositoryItemButtonEdit)?.Buttons.Where(b => b.Visible && b.Kind != ButtonPredefines.Combo) ?? Enumerable.Empty<EditorButton>())
		{
			var b = new Button { Text = button.Caption, Image = button.Image, AutoSize = true, Enabled = button.Enabled };
			b.Click += (s, e) => ((RepositoryItemButtonEdit)Edit).RaiseButtonClick(this, button);
			p.Controls.Add(b);
		}
		return Track(p, link);
	}

	/// <summary>The user changed the text: EditValueChanging may cancel it, else it becomes the EditValue.</summary>
	private void Change(object value)
	{
		var args = new ChangingEventArgs(value);
		Edit?.RaiseEditValueChanging(this, args);
		if (!args.Cancel) EditValue = args.NewValue;
	}

	internal override void UpdateControl(Control c, BarItemLink link)
	{
		base.UpdateControl(c, link);
		var box = c.Controls.OfType<ComboBox>().FirstOrDefault();
		if (box != null && box.Text != (EditValue?.ToString() ?? "")) box.Text = EditValue?.ToString() ?? "";
		if (box != null) box.ForeColor = Appearance.ForeColor.IsEmpty ? SystemColors.WindowText : Appearance.ForeColor;
	}
}
