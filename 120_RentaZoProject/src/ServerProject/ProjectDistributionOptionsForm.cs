// Written for the build (no part held it): the options of launching (distributing) a server project: whether the
// notification e-mails carry the distribution file. ServerProjectDocument.LaunchProject and the project history page
// show it before launching; the automated-action settings use it to edit a LaunchProjectSettings (saved on OK).
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
	public class ProjectDistributionOptionsForm : Form
	{
		private readonly CheckBox cbAttach = new CheckBox { Left = 12, Top = 12, Width = 320 };
		private readonly LaunchProjectSettings settings;

		public ProjectDistributionOptionsForm(bool attachDistributionFile)
		{
			Text = RentaZoResourceManager.Instance.GetString("ProjectDistributionOptionsForm.Caption");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(344, 80);
			cbAttach.Text = RentaZoResourceManager.Instance.GetString("ProjectDistributionOptionsForm.AttachDistributionFile");
			cbAttach.Checked = attachDistributionFile;
			var ok = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.OK"), DialogResult = DialogResult.OK, Left = 164, Top = 46 };
			var cancel = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), DialogResult = DialogResult.Cancel, Left = 252, Top = 46 };
			Controls.AddRange(new Control[] { cbAttach, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>For a project about to be launched: the file is attached unless unticked (the notification default).</summary>
		public ProjectDistributionOptionsForm(ServerProjectInfo projectInfo, string serverUrl) : this(true)
		{
		}

		/// <summary>Edits the settings of a launch-project automated action; OK stores the choice in them.</summary>
		public ProjectDistributionOptionsForm(LaunchProjectSettings settings) : this(settings?.AttachDistributionFile ?? true)
		{
			this.settings = settings;
		}

		public bool AttachDistributionFile => cbAttach.Checked;

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK && settings != null)
				settings.AttachDistributionFile = cbAttach.Checked;
			base.OnFormClosing(e);
		}
	}
}
