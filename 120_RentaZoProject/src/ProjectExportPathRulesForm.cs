using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Project
{
	/// <summary>
	/// (In no part; written from its caller, ServerProjectDocOperationsHandler.ServerProjectSetExportPathHandler, which
	/// shows it for a project.) The project's export path rules: the project's export path rules are its "PathRules"
	/// resources now (a File and a Folder rule), so the form shows the project's resource list of that type, as the
	/// project settings' page does (BasicResourceControl in the project's behaviour: choosing or adding a rule writes to
	/// the project's registry; the project's rules manager reads the registry afresh when a rule is asked for).
	/// </summary>
	public class ProjectExportPathRulesForm : Form
	{
		private readonly ProjectDocument projectDocument;
		private readonly BasicResourceControl rulesControl;
		private readonly Button btnClose;

		public ProjectExportPathRulesForm(IProjectInfo projectInfo)
		{
			projectDocument = projectInfo as ProjectDocument;
			if (projectDocument == null)
				throw new ArgumentException("The export path rules are a project's resources: a project is expected.", "projectInfo");

			Text = ResourceUI.GetResourceCategoryName("PathRules");
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = false;
			Size = new Size(720, 480);

			rulesControl = new BasicResourceControl("PathRules");
			rulesControl.Dock = DockStyle.Fill;
			rulesControl.CurrentTargetLanguageCode = projectDocument.CurrentTargetLangCode;
			rulesControl.SetProjectBehavior(projectDocument.ProjectInfo.CoreInfo.SourceLanguage, projectDocument.ProjectInfo.CoreInfo.TargetLanguages,
				projectDocument.ExportPathRuleResources, projectDocument.ProjectInfo.CoreInfo.ID);

			btnClose = new Button();
			btnClose.Text = RentaZoResourceManager.Instance.GetString("Common.Close");
			btnClose.DialogResult = DialogResult.OK;
			btnClose.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			Panel bottom = new Panel();
			bottom.Dock = DockStyle.Bottom;
			bottom.Height = btnClose.Height + 16;
			btnClose.Location = new Point(bottom.Width - btnClose.Width - 8, 8);
			bottom.Controls.Add(btnClose);

			Controls.Add(rulesControl);
			Controls.Add(bottom);
			AcceptButton = btnClose;
			CancelButton = btnClose;
		}

	}
}
