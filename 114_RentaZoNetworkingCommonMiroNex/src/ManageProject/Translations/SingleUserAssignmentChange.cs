/*
 * An AssignmentChange that assigns exactly one user, whose GUID must not be empty.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {
	
	[DataContract]
	public class SingleUserAssignmentChange : AssignmentChange {

		[DataMember]
		public Guid AssignedUser { get; private set; }

		public SingleUserAssignmentChange(Guid assignedUser) {
			// Rejects Guid.Empty with ArgumentException. DataContractSerializer does not run
			// constructors, so a deserialized instance skips this check.
			if (assignedUser == Guid.Empty) {
				throw new ArgumentException("Specify the assigned user.", "assignedUser");
			}
			this.AssignedUser = assignedUser;
		}
	}
}
