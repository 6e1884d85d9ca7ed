/*
 * Protobuf minor-version details for a bilingual export: integer codes for the bilingual type and
 * for each format's properties, plus the target path as a string.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo.MinorVersionDetails
{
	[ProtoContract]
	public class MinorVersionDetailsBilingExportDto : MinorVersionDetailsBaseDto
	{
		/// <summary>
		/// Field numbers here belong to this subtype only; protobuf-net writes them inside the base
		/// type's include tag 1, so they never clash with base numbering.
		/// </summary>
		[ProtoMember( 1 )]
		public int BilingualType { get; set; }

		[ProtoMember( 2 )]
		public string TargetPath { get; set; }

		[ProtoMember( 3 )]
		public int TwoColumpRtfProperties { get; set; }

		[ProtoMember( 4 )]
		public int TableDocxProperties { get; set; }

		[ProtoMember( 5 )]
		public int BilingRtfProperties { get; set; }

		[ProtoMember( 6 )]
		public int XliffProperties { get; set; }
	}
}
