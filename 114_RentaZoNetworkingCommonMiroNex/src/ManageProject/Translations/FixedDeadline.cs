/*
 * A DeadlineChange that carries one absolute deadline, set only through the constructor.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {

	[DataContract]
	public class FixedDeadline : DeadlineChange {

		[DataMember]
		public DateTime Deadline { get; private set; }

		public FixedDeadline(DateTime deadline) {
			this.Deadline = deadline;
		}
	}
}
