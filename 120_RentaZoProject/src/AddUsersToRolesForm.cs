using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.ServerProject.People;

namespace RentaZo.Project
{
	/// <summary>
	/// Edits which project users hold the translator, reviewer 1 and reviewer 2 roles of one target
	/// language of a local project (ProjectUserProvider.EditAutoAssignSettings), on the WPF
	/// AddUsersToRolesView; users can also be added. Written from its caller (in no part of the
	/// first commit).
	/// </summary>
	internal class AddUsersToRolesForm : Form
	{
		/// <summary>Role ids of the translator, reviewer 1 and reviewer 2 (as AddUsersToRolesViewModel reads them).</summary>
		private static readonly ushort[] roleIds = { 1000, 2000, 3000 };
		private readonly AddUsersToRolesViewModel model;
		private readonly string languageCode;

		public AddUsersToRolesForm(LocalProjectUserInfoCollection projectUsers, string languageCode)
		{
			this.languageCode = languageCode;
			model = new AddUsersToRolesViewModel(projectUsers, languageCode);
			Text = RentaZoResourceManager.Instance.GetString("People.AddUsersToRolesForm.Title");
			DialogButtons.Add(this, new ElementHost { Child = new AddUsersToRolesView(model) });
			Width = 600;
			Height = 450;
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>The users listed when the dialog closed (the project's users, with those added).</summary>
		public List<string> SelectedUserNames => model.UserRoles.Select(u => u.Name).ToList();

		/// <summary>For each of the three roles, the users who hold it in this language.</summary>
		public List<ProjectMemberAutoAssignInfoForRoleAndLang> ModifiedAutoAssignInfo =>
			roleIds.Select(roleId => (ProjectMemberAutoAssignInfoForRoleAndLang)new ProjectUserDistributeEvenlyAutoAssignInfo(languageCode, roleId,
				model.UserRoles.Where(u => holdsRole(u, roleId)).Select(u => new ProjectMemberInfo(Guid.Empty, u.Name, false)).ToList())).ToList();

		private static bool holdsRole(UserRolesForLangViewModel user, ushort roleId)
		{
			return roleId == 1000 ? user.IsTranslator : roleId == 2000 ? user.IsReviewer1 : user.IsReviewer2;
		}
	}
}
