/*
 * Adds a language pair to the base create info; protobuf-net encodes it as subtype 102.
 */
using RentaZo.Networking.Common.HeavyResources.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.Muse.Models
{
	[ProtoContract]
	public class MuseCreateInfoDto : HeavyResourceCreateInfoDto
	{
		[ProtoMember(1)]
		public LangCodePairDto LangCodePair { get; init; }
	}
}
