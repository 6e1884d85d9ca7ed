/*
 * Minor-version details subtype holding a bilingual type code and the source path of the update,
 * sent under the base's include tag 2.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo.MinorVersionDetails
{
	[ProtoContract]
	public class MinorVersionDetailsBilingualUpdateDto : MinorVersionDetailsBaseDto
	{
		[ProtoMember( 1 )]
		public int BilingualType { get; set; }

		[ProtoMember( 2 )]
		public string SourcePath { get; set; }
	}
}
