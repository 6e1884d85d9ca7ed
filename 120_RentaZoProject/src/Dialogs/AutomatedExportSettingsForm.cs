using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// Settings of an automated export action: whether the documents go to the export path stored with them (written
	/// from its caller, AutomatedActionConfigurationFactory; no part holds it). OK writes the choice into the settings.
	/// </summary>
	public class AutomatedExportSettingsForm : Form
	{
		private readonly CheckBox cbExportTranslationsStoredPath;

		public AutomatedExportSettingsForm(ExportSettings settings)
		{
			this.Text = "Export settings";
			this.Name = "AutomatedExportSettingsForm";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.ClientSize = new System.Drawing.Size(380, 90);

			this.cbExportTranslationsStoredPath = new CheckBox
			{
				Name = "cbExportTranslationsStoredPath",
				Text = "Export to the path stored with each document",
				AutoSize = true,
				Checked = settings.ExportTranslationsStoredPath
			};
			Panel content = new Panel { Padding = new Padding(8) };
			content.Controls.Add(this.cbExportTranslationsStoredPath);
			DialogButtons.Add(this, content);
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			this.FormClosing += (s, e) =>
			{
				if (this.DialogResult == DialogResult.OK)
					settings.ExportTranslationsStoredPath = this.cbExportTranslationsStoredPath.Checked;
			};
		}
	}
}
