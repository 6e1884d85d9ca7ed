/*
 * Flag values for a user's roles in a server project, combinable bitwise.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	[Flags]
	public enum ServerProjectRoles
	{
		None = 0x0,
		Terminologist = 0x1,
		ProjectManager = 0x2,

		/// <summary>
		/// Terminologist | ProjectManager, that is 0x1 | 0x2 = 0x3.
		/// </summary>
		All = 0x3,

		NotInProject = 0x80
	}
}
