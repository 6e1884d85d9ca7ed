/*
 * Minor-version details subtype carrying a user name, a role code and a deadline; the deadline is
 * nested as its own DateTimeDto contract.
 */
using RentaZo.Common.Models.Date;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo.MinorVersionDetails
{
	[ProtoContract]
	public class MinorVersionDetailsHandoffDto : MinorVersionDetailsBaseDto
	{
		[ProtoMember( 1 )]
		public string User { get; set; }

		[ProtoMember( 2 )]
		public ushort Role { get; set; }

		[ProtoMember( 3 )]
		public DateTimeDto Deadline { get; set; }
	}
}
