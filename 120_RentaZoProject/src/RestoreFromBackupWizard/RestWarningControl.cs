using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.GUI;

namespace RentaZo.Project.RestoreFromBackupWizard
{
	/// <summary>
	/// Last page of RestoreFromBackupWizardForm (written from the form's calls): it only tells the
	/// user what Finish will do; the form reads nothing from it.
	/// </summary>
	public class RestWarningControl : UserControl
	{
		private Label lblWarning;

		public RestWarningControl()
		{
			this.lblWarning = new Label();
			this.SuspendLayout();
			this.lblWarning.Dock = DockStyle.Fill;
			this.lblWarning.Name = "lblWarning";
			this.lblWarning.Padding = new Padding(12);
			this.lblWarning.Text = "The selected projects will be restored with their resources. Resources that already exist may be overwritten, depending on your choices. Click Finish to start.";
			this.Controls.Add(this.lblWarning);
			this.Name = "RestWarningControl";
			this.Size = new System.Drawing.Size(505, 300);
			this.ResumeLayout(false);
			if (DesignHelper.IsDesigning())
				return;
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}
	}
}
