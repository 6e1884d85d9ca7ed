/*
 * Protobuf pair of source and target language codes, set at initialization.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.Muse.Models
{
	[ProtoContract]
	public class LangCodePairDto
	{
		[ProtoMember(1)]
		public string SourceLangCode { get; init; }

		[ProtoMember(2)]
		public string TargetLangCode { get; init; }
	}
}
