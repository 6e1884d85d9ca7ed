/*
 * A DeadlineChange that carries only the deadline to apply to new assignments, given through its
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {
	
	[DataContract]
	public class KeepCurrentDeadline : DeadlineChange {

		[DataMember]
		public DateTime DeadlineForNewAssignments { get; private set; }

		public KeepCurrentDeadline(DateTime deadlineForNewAssignments) {
			this.DeadlineForNewAssignments = deadlineForNewAssignments;
		}
	}
}
