/*
 * Defines three concrete assignment changes, each holding user ids that its constructor checks. A
 * null or empty array, or one containing Guid.Empty, throws ArgumentException; accepted arrays are
 * stored by reference, not copied.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
	[DataContract]
	public class BiddingAssignmentChange : AssignmentChange
	{
		[DataMember]
		public Guid[] BiddingUsers { get; private set; }

		[DataMember]
		public DateTime BiddingDeadline { get; private set; }

		public BiddingAssignmentChange(
			Guid[] biddingUsers,
			DateTime biddingDeadline)
		{
			// Example: new[] { id, Guid.Empty } passes the null and length tests but fails Any and
			// throws; duplicate ids pass. The data contract serializer skips constructors, so
			// deserialized objects are not checked.
			if (biddingUsers == null || biddingUsers.Length == 0 || biddingUsers.Any(u => u == Guid.Empty))
				throw new ArgumentException("Specify the bidding users.", nameof(biddingUsers));

			BiddingUsers = biddingUsers;
			// The deadline is stored as given, with no range or Kind check.
			BiddingDeadline = biddingDeadline;
		}
	}

	[DataContract]
	public class ChaotsourcingAssignmentChange : AssignmentChange
	{
		[DataMember]
		public Guid[] AssignedUsers { get; private set; }

		public ChaotsourcingAssignmentChange(Guid[] assignedUsers)
		{
			if (assignedUsers == null || assignedUsers.Length == 0 || assignedUsers.Any(u => u == Guid.Empty))
				throw new ArgumentException("Specify the assigned users.", nameof(assignedUsers));

			AssignedUsers = assignedUsers;
		}
	}

	[DataContract]
	public class DistributeAssignmentChange : AssignmentChange
	{
		/// <summary>
		/// The serialized member name follows the property name, so renaming AssignedMebers changes
		/// the contract.
		/// </summary>
		[DataMember]
		public Guid[] AssignedMebers { get; private set; }

		[DataMember]
		public bool UseWeightedWordCounts { get; private set; }

		public DistributeAssignmentChange(
			Guid[] assignedMembers,
			bool useWeightedWordCounts)
		{
			if (assignedMembers == null || assignedMembers.Length == 0 || assignedMembers.Any(u => u == Guid.Empty))
				throw new ArgumentException("Specify the assigned members.", nameof(assignedMembers));

			AssignedMebers = assignedMembers;
			UseWeightedWordCounts = useWeightedWordCounts;
		}
	}
}
