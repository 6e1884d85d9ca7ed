namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Set by SetServerProjectViewMode.
	/// </summary>
	public enum ServerProjectViewMode
	{
		/// <summary>
		/// Normal is 0, the default.
		/// </summary>
		Normal = 0,
		Autopilot = 1,
		// 120's ServerProjectDocument: the view mode that turns autopilot off.
		None = Normal,
		// 120's SPOverviewViewModel: a template project the user only views (its settings are shown), and one the
		// autopilot manages (its automation summary is shown).
		Viewing = Normal,
		Managing = Autopilot,
		// 120's ServerProjectSourceFilesControl: the view in which a subvendor's work is only checked (committing,
		// statistics, pre-translation and X-translate are hidden).
		SubvendorCheck = 2
	}
}
