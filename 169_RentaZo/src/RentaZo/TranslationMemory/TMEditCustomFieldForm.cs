using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// Adds or edits one custom field of a memory's metadata scheme: its name, its type and, for a pick list, its values (one a
	/// line). Written from its callers (136's TMDirectEditControlEx "add custom field" link, 169's TMSchemeEditorControl add and
	/// edit links); no part holds it. On OK, myProperty holds the field.
	/// </summary>
	public class TMEditCustomFieldForm : Form
	{
		private readonly TextBox txtName;
		private readonly ComboBox cmbType;
		private readonly TextBox txtValues;
		private readonly Label lblValues;
		private TMMetaScheme scheme;
		private string originalName;

		/// <summary>The field as the user set it (valid after OK).</summary>
		public TMPropertyType myProperty;

		/// <summary>True when an existing field is edited (its name may stay as it is), false when one is added.</summary>
		public bool EditOnly { get; set; }

		public TMEditCustomFieldForm()
		{
			Text = RentaZoResourceManager.Instance.GetString("TMEditCustomFieldForm.Caption");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 250);
			Label lblName = new Label { Text = RentaZoResourceManager.Instance.GetString("TMEditCustomFieldForm.Name"), AutoSize = true, Location = new Point(8, 10) };
			txtName = new TextBox { Location = new Point(100, 8), Width = 212 };
			Label lblType = new Label { Text = RentaZoResourceManager.Instance.GetString("TMEditCustomFieldForm.Type"), AutoSize = true, Location = new Point(8, 40) };
			cmbType = new ComboBox { Location = new Point(100, 37), Width = 212, DropDownStyle = ComboBoxStyle.DropDownList };
			foreach (TMPropertyTypes type in Enum.GetValues(typeof(TMPropertyTypes)))
				cmbType.Items.Add(new TypeItem(type));
			cmbType.SelectedIndexChanged += (s, e) => updateValuesEnabled();
			lblValues = new Label { Text = RentaZoResourceManager.Instance.GetString("TMEditCustomFieldForm.Values"), AutoSize = true, Location = new Point(8, 70) };
			txtValues = new TextBox { Location = new Point(100, 68), Size = new Size(212, 140), Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true };
			Button ok = new Button { Text = "OK", Location = new Point(156, 218), Width = 75 };
			ok.Click += ok_Click;
			Button cancel = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(237, 218), Width = 75 };
			Controls.AddRange(new Control[] { lblName, txtName, lblType, cmbType, lblValues, txtValues, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// Shows the field of the scheme to edit (a new TMPropertyType when adding). Without canEditPropertyDef the name and the
		/// type stay as they are (a field the scheme already holds); the values of a pick list can still change.
		/// </summary>
		public void InitData(TMMetaScheme metaScheme, TMPropertyType property, bool canEditPropertyDef)
		{
			scheme = metaScheme;
			originalName = property.Name;
			txtName.Text = property.Name;
			cmbType.SelectedIndex = cmbType.Items.Cast<TypeItem>().ToList().FindIndex(i => i.Type == property.PropertyType);
			txtValues.Text = property.ValueSet == null ? string.Empty : string.Join(Environment.NewLine, property.ValueSet);
			txtName.Enabled = cmbType.Enabled = canEditPropertyDef;
			updateValuesEnabled();
		}

		private TMPropertyTypes selectedType => ((TypeItem)cmbType.SelectedItem).Type;

		private static bool isPickList(TMPropertyTypes type) => type == TMPropertyTypes.PickListSingle || type == TMPropertyTypes.PickListMultiple;

		private void updateValuesEnabled()
		{
			bool pickList = cmbType.SelectedItem != null && isPickList(selectedType);
			txtValues.Enabled = lblValues.Enabled = pickList;
		}

		/// <summary>
		/// Closes with OK only for a valid field: a name (no leading or trailing spaces) no other field of the scheme has, and
		/// for a pick list at least one value. Otherwise the reason is shown and the form stays open.
		/// </summary>
		private void ok_Click(object sender, EventArgs e)
		{
			string name = txtName.Text.Trim();
			bool renamed = !EditOnly || !string.Equals(name, originalName, StringComparison.InvariantCultureIgnoreCase);
			if (name.Length == 0 || (renamed && scheme != null && scheme.IsDefined(name)))
			{
				MessageBox.Show(this, RentaZoResourceManager.Instance.GetString(name.Length == 0 ? "TMEditCustomFieldForm.NameEmpty" : "TMEditCustomFieldForm.NameExists"), Text,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if (isPickList(selectedType))
			{
				List<string> values = txtValues.Lines.Select(l => l.Trim()).Where(l => l.Length != 0).Distinct().ToList();
				if (values.Count == 0)
				{
					MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("TMEditCustomFieldForm.NoValues"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				myProperty = new TMPropertyType(selectedType, name, values);
			}
			else
			{
				myProperty = new TMPropertyType(selectedType, name);
			}
			DialogResult = DialogResult.OK;
		}

		private class TypeItem
		{
			public readonly TMPropertyTypes Type;

			public TypeItem(TMPropertyTypes type)
			{
				Type = type;
			}

			public override string ToString() => TMPropertyType.GetPropertyTypeString(Type);
		}
	}
}
