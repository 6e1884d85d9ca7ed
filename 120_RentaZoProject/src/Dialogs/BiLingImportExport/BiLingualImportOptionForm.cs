using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project.Dialogs.BiLingImportExport
{
	/// <summary>
	/// The dialog of a multiple bilingual import/update: it shows what the import found, group by group, on the
	/// settings control of the import's mode, and hands on the choices made there as Settings (in no part of the
	/// first commit; written from TranslationDocImportControllerBase's calls).
	/// </summary>
	public class BiLingualImportOptionForm : Form
	{
		private readonly ImportUpdateSettingsControlBase settingsControl;

		private HtmlPanel htmlPanel;
		private Button btnOk;
		private Button btnCancel;

		public BiLingualImportOptionForm(BiLingualImportInfo importInfo)
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			settingsControl = CreateSettingsControl(importInfo);
			htmlPanel.HtmlPage = new BiLingualImportOptionPage(this, importInfo, settingsControl);
		}

		/// <summary>The choice made for each file.</summary>
		public BiLingualImportSettingsCollection Settings => settingsControl.Settings;

		/// <summary>The built settings control of each mode; the MBD one is in no part of the first commit.</summary>
		private static ImportUpdateSettingsControlBase CreateSettingsControl(BiLingualImportInfo importInfo)
		{
			switch (importInfo.Mode)
			{
				case BiLingualImportMode.Xliff:
					return new XliffImportUpdateSettingsCtrl(importInfo);
				case BiLingualImportMode.TradosBilingRtf:
					return new RtfImportUpdateSettingsCtrl(importInfo);
				case BiLingualImportMode.TwoColumnRtf:
					return new TwoColumnRtfImportUpdateSettingsCtrl(importInfo);
				default:
					throw new NotSupportedException("No import update settings control for " + importInfo.Mode + " files.");
			}
		}

		private void InitializeComponent()
		{
			htmlPanel = new HtmlPanel();
			btnOk = new Button();
			btnCancel = new Button();
			SuspendLayout();
			htmlPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			htmlPanel.BorderStyle = BorderStyle.Fixed3D;
			htmlPanel.BrowserScrollbarsEnabled = true;
			htmlPanel.Location = new Point(8, 8);
			htmlPanel.Name = "htmlPanel";
			htmlPanel.Size = new Size(766, 466);
			htmlPanel.TabIndex = 0;
			btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOk.DialogResult = DialogResult.OK;
			btnOk.Location = new Point(566, 480);
			btnOk.Name = "btnOk";
			btnOk.Size = new Size(101, 23);
			btnOk.TabIndex = 1;
			btnOk.Text = "&OK";
			btnOk.UseVisualStyleBackColor = true;
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(673, 480);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(101, 23);
			btnCancel.TabIndex = 2;
			btnCancel.Text = "&Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			AcceptButton = btnOk;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(784, 511);
			Controls.Add(btnCancel);
			Controls.Add(btnOk);
			Controls.Add(htmlPanel);
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new Size(500, 300);
			Name = "BiLingualImportOptionForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Bilingual import";
			ResumeLayout(false);
		}

		/// <summary>The dialog's page: the bilingual import style sheet and the mode's settings control.</summary>
		private class BiLingualImportOptionPage : HtmlPage<BiLingualImportInfo>
		{
			public BiLingualImportOptionPage(Form parentForm, BiLingualImportInfo data, ImportUpdateSettingsControlBase settingsControl)
				: base(parentForm, data)
			{
				Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Project.Dialogs.BiLingImportExport.BilingImport.css");
				using (StreamReader reader = new StreamReader(stream))
				{
					CSS = reader.ReadToEnd();
				}
				AddControl(settingsControl);
			}

			protected override void InitControls()
			{
			}
		}
	}
}
