namespace RentaZo.Networking.BLL.EMailNotification
{
	/// <summary>
	/// A user's role in a server project as the ProjectRoles column of the project's user links
	/// holds it. In no part of the first commit: written from its callers (ReviewerFeedback, WorkForwarding, AssignmentChange; WorkReturn
	/// picks the project managers by ProjectRoles == 2).
	/// </summary>
	enum ProjectRoleTypes
	{
		ProjectManager = 2
	}
}
