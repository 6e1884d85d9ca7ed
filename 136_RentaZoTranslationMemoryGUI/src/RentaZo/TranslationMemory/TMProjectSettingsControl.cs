using System;
using System.Windows.Forms;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// In no part: written from its callers (120's NewProjectFormBase, its translation memory page). The page holds the
	/// defaults for the memories of the new project (TMGlobalSettings); AddOnCreate adds a memory created here to the
	/// project, ReducedView is the wizard's short form of the page, and ShowDirectEdit, when set, is raised to open a
	/// memory for editing (null: the page offers no editing).
	/// </summary>
	public class TMProjectSettingsControl : UserControl
	{
		public TMGlobalSettings TMGlobalSettings { get; } = new TMGlobalSettings();

		public EventHandler ShowDirectEdit { get; set; }

		public bool AddOnCreate { get; set; }

		public bool ReducedView { get; set; }
	}
}
