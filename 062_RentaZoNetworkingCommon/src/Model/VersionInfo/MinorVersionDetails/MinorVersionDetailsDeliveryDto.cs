/*
 * Minor-version details subtype recording whether a delivery was partial and the handoff role as
 * an unsigned short.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo.MinorVersionDetails
{
	[ProtoContract]
	public class MinorVersionDetailsDeliveryDto : MinorVersionDetailsBaseDto
	{
		[ProtoMember( 1 )]
		public bool Partial { get; set; }

		[ProtoMember( 2 )]
		public ushort HandoffRole { get; set; }
	}
}
