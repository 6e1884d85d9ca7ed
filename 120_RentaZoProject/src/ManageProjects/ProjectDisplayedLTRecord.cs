using System;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;

namespace RentaZo.Project.ManageProjects
{
	/// <summary>
	/// In no part: written from its callers (ProjectDislayedRecord, the project list's row, which shows a project's
	/// handoff counterpart by its kind). The counterpart record of a handed-off project: which kind of project stands on
	/// the other side.
	/// </summary>
	public class ProjectDisplayedLTRecord
	{
		public enum LTProjectType
		{
			ForeignCounterpart,
			LocalCounterpart,
			OnlineCounterpart,
			// The older project list (ManageProjectsControl): a marketplace project just imported to this computer.
			RecentlyImported,
			// Listed by the marketplace only (no counterpart here or on a known server).
			LTOnly
		}

		// The older project list (ManageProjectsControl) enables importing a marketplace project by how its documents came.
		public enum LTProjectSourceType
		{
			IndividualDocs,
			HandoffPackage,
			UnknownPackage
		}

		public ProjectDisplayedLTRecord()
		{
		}

		/// <summary>The older project list's row for a project the marketplace lists, classified by the current list's
		/// ProjectItemLtViewModel (a marketplace-only project is LTOnly).</summary>
		public ProjectDisplayedLTRecord(projectInfo ltProjectInfo)
		{
			var current = new RentaZo.Project.ProjectList.ProjectItemLtViewModel(ltProjectInfo);
			LTProjectId = current.Id;
			FoundOnLocalServer = current.IsFoundOnLocalServer;
			SourceType = (LTProjectSourceType)Enum.Parse(typeof(LTProjectSourceType), current.SourceType.ToString());
			Type = (LTProjectType)Enum.Parse(typeof(LTProjectType), current.Type.ToString());
		}

		public string LTProjectId { get; set; }

		public LTProjectSourceType SourceType { get; set; }

		/// <summary>An online counterpart whose server is this machine.</summary>
		public bool FoundOnLocalServer { get; set; }

		public LTProjectType Type { get; set; }
	}
}
