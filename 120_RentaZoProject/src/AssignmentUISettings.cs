using System;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
	/// <summary>
	/// The assignment of one role as picked in an assign control (written from its callers: AssignMultiUserForm and the assign controls; no part holds it).
	/// </summary>
	public class AssignmentUISettings
	{
		public enum AssignmentTypes
		{
			None,
			Unassigned = None,
			Single,
			FirstAccept,
			GroupSourcing,
			Distribute
		}

		/// <summary>Settings that unassign the role.</summary>
		public static AssignmentUISettings Unassigned
		{
			get { return new AssignmentUISettings() { AssignmentType = AssignmentTypes.Unassigned }; }
		}

		public AssignmentTypes AssignmentType { get; set; }

		public UserHeaderInfo[] Users { get; set; } = new UserHeaderInfo[0];

		/// <summary>Deadline in UTC.</summary>
		public DateTime Deadline { get; set; }

		/// <summary>Bidding deadline in UTC (first-accept only).</summary>
		public DateTime? BiddingDeadline { get; set; }

		public bool DistributeUseWeightedCounts { get; set; }

		public bool AssignToSubvendor { get; set; }
	}
}
