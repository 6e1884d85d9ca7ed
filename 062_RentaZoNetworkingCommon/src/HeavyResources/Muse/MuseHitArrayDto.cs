/*
 * Wraps one hit array, letting a reply hold an array of these; protobuf cannot encode nested
 * arrays directly.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.Muse
{
	[ProtoContract]
	public class MuseHitArrayDto
	{
		#region Variables
		[ProtoMember(1)]
		public MuseHitDto[] Hits;
		#endregion
	}
}
