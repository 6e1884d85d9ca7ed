using System;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.QA
{
	/// <summary>
	/// In no part: written from its caller, 222's QA module, which opens it (behind its licence check) from the project's
	/// QA settings link. Edits the open project's QA configuration (QAModule.QAConfiguration, the older QA record): the
	/// settings are shown on a copy, and OK makes the copy the module's configuration and saves it with the project.
	/// </summary>
	public class QAProjectConfigForm : Form
	{
		private readonly RentaZo.Project.Migration.QAConfigurations edited;

		public QAProjectConfigForm()
		{
			edited = (QAModule.QAConfiguration ?? RentaZo.Project.Migration.QAConfigurations.DeserializeProjectSettings()).Clone();

			Text = RentaZoResourceManager.Instance.GetString("QAOptions.Caption");
			StartPosition = FormStartPosition.CenterParent;
			Size = new System.Drawing.Size(520, 560);

			var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = edited };
			var okButton = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.OK"), DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
			var cancelButton = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
			buttons.Controls.Add(cancelButton);
			buttons.Controls.Add(okButton);
			Controls.Add(grid);
			Controls.Add(buttons);
			AcceptButton = okButton;
			CancelButton = cancelButton;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			if (DialogResult != DialogResult.OK)
				return;
			QAModule.QAConfiguration = edited;
			RentaZo.Project.Migration.QAConfigurations.SerializeProjectSettings(edited);
		}
	}
}
