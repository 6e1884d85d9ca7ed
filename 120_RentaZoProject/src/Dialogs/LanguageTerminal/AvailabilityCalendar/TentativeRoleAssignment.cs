/*
 * Holds the user, deadline and single-user flag of a tentative role assignment. The private
 * setters are written only by the two factory methods, so instances do not change after creation.
 */
using System;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    public class TentativeRoleAssignment
	{
		public string UserName { get; private set; }
		public Guid UserGuid { get; private set; }
		public DateTime Deadline { get; private set; }
		public bool IsSingleUserAssignment { get; private set; }
		
		/// <summary>
		/// Compares by value: the same reference, including two nulls, gives true; exactly one null
		/// gives false; otherwise all four properties must match. Two non-single assignments
		/// compare equal, since their other properties keep their default values.
		/// </summary>
		public static bool Equals(TentativeRoleAssignment a, TentativeRoleAssignment b)
		{
			if (a == b) return true;
			if (a == null || b == null) return false;

			return a.UserName == b.UserName &&
			       a.UserGuid == b.UserGuid &&
			       a.Deadline == b.Deadline &&
			       a.IsSingleUserAssignment == b.IsSingleUserAssignment;
		}

        public static TentativeRoleAssignment CreateSingleUserAssignment(string userName, Guid userGuid, DateTime deadline)
        {
            return new TentativeRoleAssignment
                {
                    Deadline = deadline,
                    UserGuid = userGuid,
                    UserName = userName,
                    IsSingleUserAssignment = true,
                };
        }

		public static TentativeRoleAssignment CreateNonSingleUserAssignment()
		{
			return new TentativeRoleAssignment
				{
					IsSingleUserAssignment = false,
				};
		}

	}
}
