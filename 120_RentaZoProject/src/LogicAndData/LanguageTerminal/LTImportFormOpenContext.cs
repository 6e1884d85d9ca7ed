using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
using System;
using System.Drawing;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	/// <summary>
	/// Carries what an import form needs when it opens: the marketplace project, callbacks for
	/// shown and closed, and where to place the window. The older import forms hand it to the new project wizard as its
	/// form context (ManageProjectsControl's local template route).
	/// </summary>
	public class LTImportFormOpenContext : ProjectCreateFormContext
	{
		public LTImportFormOpenContext()
		{
		}
		
		public projectInfo LTProjectInfo;

		public Action<Guid> OnClosed;

		public Action OnShown;

		public Point StartLocation;
	}
}
