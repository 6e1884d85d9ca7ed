using System;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Termbase
{
	/// <summary>
	/// In no part: written from its caller (120's older NewProjectForm, its termbase page). The page holds the defaults for
	/// the termbases of the new project (TBGlobalSettings); AddOnCreate adds a termbase created here to the project,
	/// ReducedView is the wizard's short form of the page, and ShowDirectEdit, when set, is raised to open a termbase for
	/// editing (null: the page offers no editing).
	/// </summary>
	public class TBProjectSettingsControl : UserControl
	{
		public TBGlobalSettings TBGlobalSettings { get; } = new TBGlobalSettings();

		public EventHandler ShowDirectEdit { get; set; }

		public bool AddOnCreate { get; set; }

		public bool ReducedView { get; set; }
	}

	/// <summary>
	/// In no part: written from its caller (120's older NewProjectForm). The defaults that the termbase page of the wizard
	/// gives the termbases it creates: the languages offered, the domain, subject, client, project and author they carry;
	/// FilterLanguagePair limits the termbases listed to that pair.
	/// </summary>
	public class TBGlobalSettings
	{
		public string[] SupportedLanguages { get; set; }

		public string DefDomain { get; set; }

		public string DefSubject { get; set; }

		public string DefClientID { get; set; }

		public string DefProjectID { get; set; }

		public string DefAuthor { get; set; }

		public LanguagePair FilterLanguagePair { get; set; }
	}
}
