using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
	/// <summary>
	/// The supported relation types.
	/// </summary>
	[ DataContract ]
	public enum RelationType
	{
		/// <summary>
		/// Project.
		/// </summary>
		[ EnumMember ]
		Project,

		/// <summary>
		/// Document.
		/// </summary>
		[ EnumMember ]
		Document,

		/// <summary>
		/// Segment.
		/// </summary>
		[ EnumMember ]
		Row,

		/// <summary>
		/// Termbase.
		/// </summary>
		[ EnumMember ]
		TermBase,

		/// <summary>
		/// Entry.
		/// </summary>
		[ EnumMember ]
		Entry,

		/// <summary>
		/// Term.
		/// </summary>
		[ EnumMember ]
		Term,


		/// <summary>
		/// LQA record.
		/// </summary>
		[ EnumMember ]
		LQA
	}
}
