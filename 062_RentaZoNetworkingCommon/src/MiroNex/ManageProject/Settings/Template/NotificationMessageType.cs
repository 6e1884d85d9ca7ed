/*
 * Lists the kinds of notification message as a data contract enum, each with an explicit number
 * from 0 to 44 and no gaps. The serializer sends member names, so a rename changes the wire form,
 * while any stored or cast numbers depend on the explicit values.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public enum NotificationMessageType
	{
		/// <summary>
		/// Zero is the enum default, so an unset message type reads as Distribution.
		/// </summary>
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
		/// Bidding-prefixed members fill 15 to 23, and Chaotsourcing-related ones fill 24 to 30,
		/// each as an unbroken run.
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
		/// <summary>
		/// CP-prefixed members sit at 9 to 14 and again at 36 to 37, so no single numeric range
		/// covers them all.
		/// </summary>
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
		PackageCreated = 44,
	}
}
