using System;
using System.Windows.Forms;
using RentaZo.TranslationMemory.GUI;

namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
	/// <summary>
	/// The new project wizard's translation memory page (in no part; written from NewProjectForm's calls): the project's
	/// TM list (136's resource list control), on the project's resource settings.
	/// </summary>
	public class NpTMControl : UserControl
	{
		private readonly TMResourceControl tmResourceControl = new TMResourceControl() { Dock = DockStyle.Fill };

		public event EventHandler OptionsChanged;

		public NpTMControl()
		{
			tmResourceControl.DisplayMode = TMResourceControl.DisplayModes.NewProjectWizard;
			tmResourceControl.ListRefreshed += (s, e) => OptionsChanged?.Invoke(this, e);
			Controls.Add(tmResourceControl);
		}

		public ProjectDocument ProjectDocument
		{
			set { tmResourceControl.ActiveProjectInfos = value.GetProjectInfoBlock(); }
		}
	}
}
