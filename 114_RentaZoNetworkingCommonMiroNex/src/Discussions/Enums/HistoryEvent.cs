/*
 * Kinds of change recorded in a discussion topic's history, numbered 0 to 18 without gaps, with
 * each member exposed to the data contract.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions.Enums
{
	[DataContract]
	public enum HistoryEvent
	{
		/// <summary>
		/// TopicCreated is 0, the default value, so an unset HistoryEvent reads as a creation
		/// event.
		/// </summary>
		[EnumMember]
		TopicCreated = 0,
		[EnumMember]
		StatusChanged = 1,
		[EnumMember]
		AssignedToChanged = 2,
		[EnumMember]
		SourceLanguageChanged = 3,
		[EnumMember]
		TargetLanguageChanged = 4,
		[EnumMember]
		SummaryChanged = 5,
		[EnumMember]
		ProblemChanged = 6,
		[EnumMember]
		AnswerChanged = 7,
		[EnumMember]
		NoteAdded = 8,
		[EnumMember]
		NoteDeleted = 9,
		[EnumMember]
		BroadcastAdded = 10,
		[EnumMember]
		BroadcastDeleted = 11,
		[EnumMember]
		SecondaryRelationAdded = 12,
		[EnumMember]
		SecondaryRelationDeleted = 13,
		[EnumMember]
		PermissionTypeChanged = 14,
		[EnumMember]
		PermissionAdded = 15,
		[EnumMember]
		PermissionChanged = 16,
		[EnumMember]
		PermissionDeleted = 17,
		[EnumMember]
		PermissionExpiryChanged = 18
	}
}
