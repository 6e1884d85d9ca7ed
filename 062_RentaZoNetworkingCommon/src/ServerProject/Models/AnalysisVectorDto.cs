/*
 * Protobuf message carrying nine integer counters under field tags 1 to 9. protobuf-net matches
 * fields by these numbers, not by name, so renaming a property is harmless but changing or reusing
 * a tag breaks compatibility.
 */
using RentaZo.CoreStructures;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class AnalysisVectorDto
	{
		[ProtoMember(1)]
		public int XTranslated { get; init; }

		[ProtoMember(2)]
		public int Match101 { get; init; }

		[ProtoMember(3)]
		public int Repetition { get; init; }

		[ProtoMember(4)]
		public int Match100 { get; init; }

		[ProtoMember(5)]
		public int Match9599 { get; init; }

		[ProtoMember(6)]
		public int Match8594 { get; init; }

		[ProtoMember(7)]
		public int Match7584 { get; init; }

		[ProtoMember(8)]
		public int Match5074 { get; init; }

		[ProtoMember(9)]
		public int NoMatch { get; init; }
	}
}
