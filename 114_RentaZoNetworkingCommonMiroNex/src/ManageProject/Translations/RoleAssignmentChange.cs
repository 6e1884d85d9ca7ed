using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {

	[DataContract]
	public class RoleAssignmentChange {

		/// <summary>Which role's assignment is being changed (Translator, Reviewer1, Reviewer2).</summary>
		[DataMember]
		public AssignmentRole Role { get; private set; }

		/// <summary>What to set for the user for that role. Includes no assignment (nothing is assigned), recalculate assignment (ignore the assignment queue this time), and choose user.</summary>
		[DataMember]
		public AssignmentChange AssignmentChange { get; private set; }

		/// <summary>What to do with the deadline. Includes not changing the deadline (NoChange), set fixed deadline (Fixed), and set relative deadline (keep "on time" or "late").</summary>
		[DataMember]
		public DeadlineChange DeadlineChange { get; private set; }

		/// <summary>
		/// Each role change pairs one assignment change with one deadline change; neither argument
		/// is checked for null.
		/// </summary>
		public RoleAssignmentChange(AssignmentRole role, AssignmentChange assignmentChange, DeadlineChange deadlineChange) {
			this.Role = role;
			this.AssignmentChange = assignmentChange;
			this.DeadlineChange = deadlineChange;
		}
	}
}
