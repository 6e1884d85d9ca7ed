using RentaZo.Common.Localizer;

namespace RentaZo.Common.Doc {
	/// <summary>
	/// The role the document is assigned to.
	/// </summary>
	public class DocumentAssignmentRoleInLocalCopy {
		/// <summary>
		/// Translator.
		/// </summary>
		public const byte Translator = 0;
		/// <summary>
		/// Reviewer 1.
		/// </summary>
		public const byte Reviewer1 = 1;
		/// <summary>
		/// Reviewer 2.
		/// </summary>
		public const byte Reviewer2 = 2;
		/// <summary>
		/// Project manager.
		/// </summary>
		public const byte ProjectManager = 4;
		/// <summary>
		/// Role is not in statistics.
		/// </summary>
		public const byte NotDefined = 0x7f;

		/// <summary>
		/// Converts the role to a string.
		/// </summary>
		/// <param name="role">The role of the document.</param>
		/// <returns>Role string.</returns>
		public static object RoleToString(byte role) {
			// Codes 3 and NotDefined (0x7f), and any other code, give an empty string.
			// ProjectManager is 4, not 3.
			switch (role) { 
				case Translator:
					return RentaZoResourceManager.Instance.GetTrickyString("Project.LocalCopy.UserRole.Translator");
				case Reviewer1:
					return RentaZoResourceManager.Instance.GetTrickyString("Project.LocalCopy.UserRole.Reviewer1");
				case Reviewer2:
					return RentaZoResourceManager.Instance.GetTrickyString("Project.LocalCopy.UserRole.Reviewer2");
				case ProjectManager:
					return RentaZoResourceManager.Instance.GetTrickyString("Project.LocalCopy.UserRole.ProjectManager");
				default:
					return "";
			}
		}
	}
}
