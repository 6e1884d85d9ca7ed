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
			OnlineCounterpart
		}

		public LTProjectType Type { get; set; }
	}
}
