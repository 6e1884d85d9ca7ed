using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
	/// <summary>
	/// Options to move a topic to.
	/// </summary>
	[ DataContract ]
	public enum MoveTopicOption
	{
		/// <summary>
		/// Move the topic under the source topic of the destination segment.
		/// </summary>
		[ EnumMember ]
		RelatedSegment,

		/// <summary>
		/// Move the topic under the source topic of the destination document.
		/// </summary>
		[ EnumMember ]
		RelatedDocument,

		/// <summary>
		/// Move the topic under the source topic of the destination project.
		/// </summary>
		[ EnumMember ]
		RelatedProject,

		/// <summary>
		/// Move the topic under the source topic of the destination entry.
		/// </summary>
		[ EnumMember ]
		RelatedEntry,

		/// <summary>
		/// Move the topic under the source topic of the destination termbase.
		/// </summary>
		[ EnumMember ]
		RelatedTermBase,

		/// <summary>
		/// Move the topic under the destination project.
		/// </summary>
		[ EnumMember ]
		Project,

		/// <summary>
		/// Move the topic under the destination termbase.
		/// </summary>
		[ EnumMember ]
		TermBase,

		/// <summary>
		/// Move the topic under the destination chat.
		/// </summary>
		[ EnumMember ]
		CustomBoard
	}
}
