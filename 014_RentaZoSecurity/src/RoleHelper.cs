using System.Security;
using System.Security.Principal;
using RentaZo.Common;
using RentaZo.Common.Licensing;
using RentaZo.Security.Gui;

namespace RentaZo.Security
{
	/// <summary>
	/// Helper functions for dealing with roles
	/// </summary>
	public static class RoleHelper
	{
		/// <summary>
		/// Converts a <see cref="RentaZo.Security.Role"/> to its string representation
		/// </summary>
		/// <param name="role">The role to convert</param>
		/// <returns>The string of the role</returns>
		public static string RoleToString(Role role)
		{
			// The role's numeric value is used as an index into allRoles, so a value outside 0 to
			// 7 throws IndexOutOfRangeException.
			return allRoles[(int)role];
		}

		/// <summary>
		/// Keep this order aligned with the Role values, because RoleToString indexes by position.
		/// </summary>
		private static readonly string[] allRoles = {
			"admin", // Administrators
			"projectmanager", // ProjectManagers
			"Translators",
			"Terminologists",
			"MiroNexExternalUsers",
			"Everyone",
			"Publushers",
			"GroupPMs",
		};

		/// <summary>
		/// These must equal the matching allRoles entries character for character, or
		/// GetLocalizedName falls through to its default.
		/// </summary>
		private const string Administrators = "admin";
		private const string ProjectManagers = "projectmanager";
		private const string Translators = "Translators";
		private const string Terminologists = "Terminologists";
		private const string MiroNexExternalUsers = "MiroNexExternalUsers";
		private const string Everyone = "Everyone";
		private const string Publishers = "Publushers";
		private const string GroupPMs = "GroupPMs";
		
		/// <summary>
		/// All the roles
		/// </summary>
		public static string[] AllRoles
		{
			get { return allRoles; }
		}

		/// <summary>
		/// Gets a user needed string name of the role 
		/// </summary>
		/// <param name="roleName">The table storage name of the role</param>
		/// <returns>The UI localized version</returns>
		public static string GetLocalizedName(string roleName)
		{
			// The match is exact and case-sensitive. Unmatched names, including GroupPMs and null,
			// are returned unchanged.
			switch (roleName)
			{
				case Administrators:
					return LocalizedSecurityObjects.Groups.Administrators_Name;
				case ProjectManagers:
					return LocalizedSecurityObjects.Groups.ProjectManagers_Name;
				case Translators:
					return LocalizedSecurityObjects.Groups.Translators_Name;
				case Terminologists:
					return LocalizedSecurityObjects.Groups.Terminologists_Name;
				case MiroNexExternalUsers:
					return LocalizedSecurityObjects.Groups.miroNexExternalUsers_Name;
				case Everyone:
					return LocalizedSecurityObjects.Groups.Everyone_Name;
				case Publishers:
					return LocalizedSecurityObjects.Groups.Publishers_Name;
				default:
					return roleName;
			}
		}
	}
}
