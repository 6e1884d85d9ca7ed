using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
	/// <summary>
	/// The supported history events of a topic.
	/// </summary>
	[DataContract]
	public enum HistoryEvent
	{
		/// <summary>
		/// The topic has just been created.
		/// </summary>
		[EnumMember] TopicCreated,

		/// <summary>
		/// The topic status has been changed.
		/// </summary>
		[EnumMember] StatusChanged,

		/// <summary>
		/// The topic assignment has been changed.
		/// </summary>
		[EnumMember] AssignedToChanged,

		/// <summary>
		/// The source language has been changed.
		/// </summary>
		[EnumMember] SourceLanguageChanged,

		/// <summary>
		/// The target language has been changed.
		/// </summary>
		[EnumMember] TargetLanguageChanged,

		/// <summary>
		/// The topic summary has been changed.
		/// </summary>
		[EnumMember] SummaryChanged,

		/// <summary>
		/// The topic problem has been changed.
		/// </summary>
		[EnumMember] ProblemChanged,

		/// <summary>
		/// The topic answer has been changed.
		/// </summary>
		[EnumMember] AnswerChanged,

		/// <summary>
		/// A note has been added.
		/// </summary>
		[EnumMember] NoteAdded,

		/// <summary>
		/// A note has been deleted.
		/// </summary>
		[EnumMember] NoteDeleted,

		/// <summary>
		/// A broadcast note has been added.
		/// </summary>
		[EnumMember] BroadcastAdded,

		/// <summary>
		/// A broadcast note has been deleted.
		/// </summary>
		[EnumMember] BroadcastDeleted,

		/// <summary>
		/// A secondary relation has been added.
		/// </summary>
		[EnumMember] SecondaryRelationAdded,

		/// <summary>
		/// A secondary relation has been deleted.
		/// </summary>
		[EnumMember] SecondaryRelationDeleted,

		/// <summary>
		/// The permission type of the topic has been changed.
		/// </summary>
		[EnumMember] PermissionTypeChanged,

		/// <summary>
		/// An explicit permission has been added.
		/// </summary>
		[EnumMember] PermissionAdded,

		/// <summary>
		/// An explicit permission has been changed.
		/// </summary>
		[EnumMember] PermissionChanged,

		/// <summary>
		/// An explicit permission has been deleted.
		/// </summary>
		[EnumMember] PermissionDeleted,

		/// <summary>
		/// The expiration of a permission has been changed.
		/// </summary>
		[EnumMember] PermissionExpiryChanged
	}
}
