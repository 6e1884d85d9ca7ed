using System.Collections.Generic;
using System.Collections.ObjectModel;
using RentaZo.Common;

namespace RentaZo.Project
{
	/// <summary>
	/// Where the people pages get and change the users of a project (local project, online project or project
	/// template), as ProjectUsersViewModel, ProjectUserViewModel and LanguagesAndRolesViewModel call it. Written from
	/// its implementers and callers: no part of the first commit holds it.
	/// </summary>
	internal interface IProjectUserProvider
	{
		bool ServerIsAvailable { get; }
		ObservableCollection<ProjectUserViewModel> GetProjectUsers(IProjectUsersViewModel projectUsersViewModel);
		bool AddProjectUsersFromTheServer();
		bool RemoveProjectUsers(List<ProjectUserViewModel> users);
		void OnProjectUserChanged(ProjectUserViewModel changedItem);
		bool UserNameExists(string userName);
		void ShowHistory(string userName);
		Dictionary<string, List<ProjectMemberAutoAssignInfoForRoleAndLang>> GetAutoAssignInfoByLang();
		bool EditAutoAssignSettings(string languageCode, List<ProjectMemberAutoAssignInfoForRoleAndLang> autoAssignInfo);
		void ResetAutoAssignSettings();
	}
}
