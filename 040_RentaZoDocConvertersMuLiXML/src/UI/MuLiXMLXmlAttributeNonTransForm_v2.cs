using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils.GUI;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.MuLiXML.UI
{
	/// <summary>
	/// Edits when an attribute makes its tag non-translatable: never, when it holds one of the listed values, or when it
	/// holds none of them (in no part of the first commit; written from MuLiXMLConfigControl's call, which starts it from
	/// the attribute's values and reads NonTransType and NonTransValues back on OK). One value a line.
	/// </summary>
	public class MuLiXMLXmlAttributeNonTransForm_v2 : Form
	{
		private ComboBox cmbType;
		private TextBox txtValues;
		private Button btnOk;
		private Button btnCancel;

		public MuLiXMLXmlAttributeNonTransForm_v2(AttributeNontranslatebleTypeForTag nonTransType, string[] nonTransValues)
		{
			InitializeComponent();
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			foreach (AttributeNontranslatebleTypeForTag type in Enum.GetValues(typeof(AttributeNontranslatebleTypeForTag)))
				cmbType.Items.Add(type);
			cmbType.SelectedItem = nonTransType;
			txtValues.Lines = nonTransValues ?? new string[0];
		}

		public AttributeNontranslatebleTypeForTag NonTransType => (AttributeNontranslatebleTypeForTag)cmbType.SelectedItem;

		/// <summary>The listed values, blank lines left out.</summary>
		public string[] NonTransValues => txtValues.Lines.Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();

		private void cmbType_SelectedIndexChanged(object sender, EventArgs e)
		{
			txtValues.Enabled = NonTransType != AttributeNontranslatebleTypeForTag.None;
		}

		private void InitializeComponent()
		{
			cmbType = new ComboBox();
			txtValues = new TextBox();
			btnOk = new Button();
			btnCancel = new Button();
			SuspendLayout();
			cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbType.Location = new Point(12, 12);
			cmbType.Name = "cmbType";
			cmbType.Size = new Size(300, 21);
			cmbType.TabIndex = 0;
			cmbType.SelectedIndexChanged += cmbType_SelectedIndexChanged;
			txtValues.Location = new Point(12, 41);
			txtValues.Multiline = true;
			txtValues.Name = "txtValues";
			txtValues.ScrollBars = ScrollBars.Vertical;
			txtValues.Size = new Size(300, 120);
			txtValues.TabIndex = 1;
			btnOk.DialogResult = DialogResult.OK;
			btnOk.Location = new Point(156, 171);
			btnOk.Name = "btnOk";
			btnOk.Size = new Size(75, 23);
			btnOk.TabIndex = 2;
			btnOk.Text = "&OK";
			btnOk.UseVisualStyleBackColor = true;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(237, 171);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(75, 23);
			btnCancel.TabIndex = 3;
			btnCancel.Text = "&Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			AcceptButton = btnOk;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(324, 206);
			Controls.Add(btnCancel);
			Controls.Add(btnOk);
			Controls.Add(txtValues);
			Controls.Add(cmbType);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "MuLiXMLXmlAttributeNonTransForm_v2";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Non-translatable attribute values";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
