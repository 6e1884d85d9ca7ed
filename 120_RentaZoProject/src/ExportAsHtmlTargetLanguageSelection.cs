using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
	/// <summary>
	/// Lets the user choose which of the selection's target languages are exported as HTML (all checked at first;
	/// OK needs at least one). (In no part of the first commit; written from its callers, the translations lists' export as HTML.)
	/// </summary>
	public class ExportAsHtmlTargetLanguageSelection : Form
	{
		private readonly List<Language> targetLangs;

		private Label lblLanguages;
		private CheckedListBox clbLanguages;
		private Button btnOK;
		private Button btnCancel;

		public ExportAsHtmlTargetLanguageSelection(string sourceLangCode, IEnumerable<Language> targetLangs)
		{
			this.targetLangs = targetLangs.ToList();
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			Text = string.Format("{0} ({1})", Text, new Language(sourceLangCode).DisplayName);
			foreach (Language lang in this.targetLangs)
				clbLanguages.Items.Add(lang.DisplayName, true);
			clbLanguages.ItemCheck += (s, e) => btnOK.Enabled = clbLanguages.CheckedIndices.Count + (e.NewValue == CheckState.Checked ? 1 : -1) > 0;
			btnOK.Click += (s, e) => ExportTargetLangs = clbLanguages.CheckedIndices.Cast<int>().Select(i => this.targetLangs[i]).ToList();
		}

		/// <summary>The languages checked when OK was pressed.</summary>
		public List<Language> ExportTargetLangs { get; private set; }

		private void InitializeComponent()
		{
			lblLanguages = new Label();
			clbLanguages = new CheckedListBox();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();
			lblLanguages.AutoSize = true;
			lblLanguages.Location = new System.Drawing.Point(12, 12);
			lblLanguages.Name = "lblLanguages";
			lblLanguages.Text = "Target languages to export:";
			clbLanguages.CheckOnClick = true;
			clbLanguages.Location = new System.Drawing.Point(12, 35);
			clbLanguages.Name = "clbLanguages";
			clbLanguages.Size = new System.Drawing.Size(300, 160);
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(156, 205);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.Text = "OK";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(237, 205);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.Text = "Cancel";
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(324, 240);
			Controls.AddRange(new Control[] { lblLanguages, clbLanguages, btnOK, btnCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ExportAsHtmlTargetLanguageSelection";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Export as HTML";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
