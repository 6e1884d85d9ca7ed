using System.Windows.Forms;
using RentaZo.Termbase.GUI;

namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
	/// <summary>
	/// The new project wizard's termbase page (in no part; written from NewProjectForm's calls): the project's termbase
	/// list (209's resource list control), on the project's resource settings.
	/// </summary>
	public class NpTBControl : UserControl
	{
		private readonly TBResourceControl tbResourceControl = new TBResourceControl() { Dock = DockStyle.Fill };

		public NpTBControl()
		{
			tbResourceControl.DisplayMode = TBResourceControl.DisplayModes.NewProjectWizard;
			Controls.Add(tbResourceControl);
		}

		public ProjectDocument ProjectDocument
		{
			set { tbResourceControl.ActiveProjectInfos = value.GetProjectInfoBlock(); }
		}
	}
}
