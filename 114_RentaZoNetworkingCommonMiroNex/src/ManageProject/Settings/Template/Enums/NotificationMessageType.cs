/*
 * Data contract enum of notification message kinds, numbered without gaps from 0 to 44 and
 * serialized by member name. Members cluster by prefix: plain assignment and status messages, then
 * CP, Bidding, Chaotsourcing and sub-vendor group messages, then deadline, package and automated
 * action messages. Distribution at 0 is what an unset field holds.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template.Enums
{
	[DataContract]
	public enum NotificationMessageType
	{
		[EnumMember]
		Distribution = 0,
		[EnumMember]
		UserAssignedTo = 1,
		[EnumMember]
		UserTakenFrom = 2,
		[EnumMember]
		WorkForward = 3,
		[EnumMember]
		PMDocumentStatusChange = 4,
		[EnumMember]
		PMProjectStatusChange = 5,
		[EnumMember]
		WorkflowStatusChanged = 6,
		[EnumMember]
		DeadlineChanged = 7,
		[EnumMember]
		WorkReturn = 8,
		/// <summary>
		/// CP messages occupy 9 to 14, and two more sit at 36 and 37, so a test over a CP range
		/// must cover both blocks.
		/// </summary>
		[EnumMember]
		CPContentModified = 9,
		[EnumMember]
		CPFailedAutoAssign = 10,
		[EnumMember]
		CPConnectionDeleted = 11,
		[EnumMember]
		CPSkippedUncompletedDocsFromReimport = 12,
		[EnumMember]
		CPDocumentsReimported = 13,
		[EnumMember]
		CPPollingFailed = 14,
		/// <summary>
		/// Bidding messages run from 15 to 23, and BiddingExpiredPM at 22 is a separate member from
		/// BiddingExpired at 21.
		/// </summary>
		[EnumMember]
		BiddingDistribution = 15,
		[EnumMember]
		BiddingUserAssignedTo = 16,
		[EnumMember]
		BiddingUserTakenFrom = 17,
		[EnumMember]
		BiddingWon = 18,
		[EnumMember]
		BiddingLost = 19,
		[EnumMember]
		BiddingFailed = 20,
		[EnumMember]
		BiddingExpired = 21,
		[EnumMember]
		BiddingExpiredPM = 22,
		[EnumMember]
		BiddingCancelled = 23,
		/// <summary>
		/// Chaotsourcing messages run from 24 to 30, followed by sub-vendor group and SV messages
		/// at 31 to 34.
		/// </summary>
		[EnumMember]
		ChaotsourcingDistribution = 24,
		[EnumMember]
		ChaotsourcingUserAssignedTo = 25,
		[EnumMember]
		ChaotsourcingUserTakenFrom = 26,
		[EnumMember]
		ChaotsourcingUserDeliver = 27,
		[EnumMember]
		AllChaotsourcingUserDeliver = 28,
		[EnumMember]
		ChaotsourcingWorkReturn = 29,
		[EnumMember]
		ChaotsourcingWorkflowStatusChanged = 30,
		[EnumMember]
		SubVendorGroupDistribution = 31,
		[EnumMember]
		SVDeadlineChanged = 32,
		[EnumMember]
		SVGroupAssignedTo = 33,
		[EnumMember]
		SVGroupTakenFrom = 34,
		[EnumMember]
		DiscussionTopicChanged = 35,
		[EnumMember]
		CPContentSentBack = 36,
		[EnumMember]
		CPProgressReport = 37,
		[EnumMember]
		UpcomingDeadline = 38,
		[EnumMember]
		MissedDeadline = 39,
		[EnumMember]
		DistributionInPackageProject = 40,
		[EnumMember]
		UserAssignedToInPackageProject = 41,
		[EnumMember]
		PackageContentChanged = 42,
		[EnumMember]
		AutomatedActionFailed = 43,
		[EnumMember]
		PackageCreated = 44
	}
}
