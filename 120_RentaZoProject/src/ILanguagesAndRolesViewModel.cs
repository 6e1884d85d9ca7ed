using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.Project
{
	/// <summary>
	/// The languages-and-roles page as each of its language rows (LanguageAndRolesViewModel) calls back to it. Written
	/// from its implementer (LanguagesAndRolesViewModel) and caller: no part of the first commit holds it.
	/// </summary>
	internal interface ILanguagesAndRolesViewModel
	{
		void EditAutoAssignSettings(string languageCode, List<ProjectMemberAutoAssignInfoForRoleAndLang> autoAssignInfo);
	}
}
