using System;

namespace RentaZo.CoreStructures
{
	public static class DocumentAssignmentRoles
	{
		public const ushort Translator = 1000;
		public const ushort Reviewer1 = 2000;
		public const ushort Reviewer2 = 3000;
		public const ushort ProjectManager = 4;
		public const ushort NotDefined = 127;

		/// <summary>
		/// Gets the deadline in hours for the automatic assignment of the segment.
		/// </summary>
		/// <param name="role">The role for the assignment.</param>
		/// <returns>The deadline for automatic assignment in hours.</returns>
		public static ushort GetAutoAssignDeadlineForRole(ushort role)
		{
			// Translator is due after 24 hours, Reviewer1 after 48 and Reviewer2 after 72. Any
			// other role, including ProjectManager and NotDefined, throws.
			if (role == Translator) return 24; // After the project begins and the time amount defined here has elapsed, Translator assignments become due.
			if (role == Reviewer1) return 48; // After the project begins and the time amount defined here has elapsed, Reviewer 1 assignments become due.
			if (role == Reviewer2) return 72; // After the project begins and the time amount defined here has elapsed, Reviewer 2 assignments become due.
			throw new ApplicationException("Unexpected case");
		}

		/// <summary>
		/// Gets the list of assignment roles (not PM).
		/// </summary>
		public static ushort[] RolesForAssignment { get { return new ushort[] { Translator, Reviewer1, Reviewer2 }; } }

		/// <summary>
		/// Maps each assignment role to a translation state code. Role codes and state codes are
		/// separate value sets, and any non-assignment role throws.
		/// </summary>
		public static ushort GetTranslationStateForAssignmentRole(ushort role)
		{
			if (role == Translator)
				return 3000;
			if (role == Reviewer1)
				return 3200;
			if (role == Reviewer2)
				return 5000;
			throw new System.ArgumentException("Not an assignment role");
		}
	}
}
