using System;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People.Enums
{
	/// <summary>
	/// Various management-related project roles.
	/// </summary>
	[Flags]
	public enum ProjectRoles
	{
		/// <summary>
		/// A flags enum: values combine bitwise, and All is 3, both management roles.
		/// </summary>
		None = 0,
		Terminologist = 1,
		ProjectManager = 2,
		All = Terminologist | ProjectManager,
		/// <summary>
		/// NotInProject is 128, a separate bit outside All, so a value may combine it with other
		/// roles.
		/// </summary>
		NotInProject = 128,
	}
}
