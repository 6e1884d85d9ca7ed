/*
 * Wire form of a server Muse create request: create info plus permission details, mapped by
 * ServerMuseCreateInfoMapper.
 */
using RentaZo.Networking.Common.Security.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.Muse.Models
{
	[ProtoContract]
	public class ServerMuseCreateInfoDto
	{
		[ProtoMember(1)]
		public MuseCreateInfoDto CreateInfo { get; init; }

		[ProtoMember(2)]
		public ObjectPermissionDetailsDto[] Permissions { get; init; }
	}
}
