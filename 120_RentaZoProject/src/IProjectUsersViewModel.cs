namespace RentaZo.Project
{
	/// <summary>
	/// The users list as its rows (ProjectUserViewModel) and the user providers see it. Written from its implementer
	/// (ProjectUsersViewModel) and callers: no part of the first commit holds it.
	/// </summary>
	internal interface IProjectUsersViewModel
	{
		IProjectUserProvider UserProvider { get; }
		bool ShowServerRelatedCheckBoxes { get; }
		bool IsSubvendorMode { get; }
		bool IsTemplateEditorMode { get; }
		void OnSelectionChanged();
		void CancelAddUser(ProjectUserViewModel user);
	}
}
