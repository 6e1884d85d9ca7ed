/*
 * Request to create a corpus: a CorpusInfoDto prototype plus the permission details sent with it.
 */
using RentaZo.Networking.Common.Security.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.LiveDocs.Models
{
	[ProtoContract]
	public class CreateCorpusParamsDto
	{
		[ProtoMember(1)]
		public CorpusInfoDto CorpusPrototype { get; init; }

		[ProtoMember(2)]
		public ObjectPermissionDetailsDto[] Permissions { get; init; }
	}
}
