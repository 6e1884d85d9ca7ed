using System;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
{
	/// <summary>
	/// Ways to filter for roles.
	/// </summary>
	[ Flags ]
	public enum ProjectRoles
	{
		/// <summary>
		/// No role
		/// </summary>
		None = 0,

		/// <summary>
		/// The T (terminologist) role
		/// </summary>
		Terminologist = 1,

		/// <summary>
		/// The P (project manager) role
		/// </summary>
		ProjectManager = 2,
		/// <summary>
		/// Terminologist | ProjectManager (1 | 2 = 3); a new role bit must be added here too.
		/// </summary>
		All = 3,
		/// <summary>
		/// Separate bit outside All, so filtering by All excludes users not in the project.
		/// </summary>
		NotInProject = 128
	}
}
