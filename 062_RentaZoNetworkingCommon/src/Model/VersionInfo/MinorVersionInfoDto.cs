/*
 * Protobuf contract describing one minor version: when and by whom it was created, its comment,
 * tag and creation reason, a view flag, a store file position and a polymorphic details object.
 */
using RentaZo.Networking.Common.ServerProject.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo
{
	[ProtoContract]
	public class MinorVersionInfoDto
	{
		[ProtoMember( 1 )]
		public TimeStampDto CreationTime { get; set; }

		[ProtoMember( 2 )]
		public string CreatorUser { get; set; }

		[ProtoMember( 3 )]
		public string Comment { get; set; }

		/// <summary>
		/// Declared as the base type, so any subtype listed in its ProtoInclude attributes can
		/// travel here and comes back as that subtype.
		/// </summary>
		[ProtoMember( 4 )]
		public MinorVersionDetailsBaseDto Details { get; set; }

		[ProtoMember( 5 )]
		public MinorCreationReasonDto CreateReason { get; set; }

		[ProtoMember( 6 )]
		public bool CreatedThroughView { get; set; }

		[ProtoMember( 7 )]
		public string Tag { get; set; }

		[ProtoMember( 8 )]
		public int MinorVersionStoreFilePos { get; set; }
	}
}
