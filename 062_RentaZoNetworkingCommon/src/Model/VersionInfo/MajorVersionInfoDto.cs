/*
 * Protobuf contract pairing a major version number with the list of its minor versions.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo
{
	[ProtoContract]
	public class MajorVersionInfoDto
	{
		[ProtoMember( 1 )]
		public int MajorVersion { get; set; }

		[ProtoMember( 2 )]
		public List<MinorVersionInfoDto> MinorVersions { get; set; }
	}
}
