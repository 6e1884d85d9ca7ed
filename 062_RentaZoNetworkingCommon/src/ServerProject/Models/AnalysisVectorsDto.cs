/*
 * Protobuf message that pairs two AnalysisVectorDto counter sets, Words and Chars, with a report
 * Guid and two flags, under field tags 1 to 5.
 */
using System;
using RentaZo.CoreStructures;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject.Models
{
	[ProtoContract]
	public class AnalysisVectorsDto
	{
		[ProtoMember(1)]
		public AnalysisVectorDto Words { get; init; }

		[ProtoMember(2)]
		public AnalysisVectorDto Chars { get; init; }

		[ProtoMember(3)]
		public Guid ReportID { get; init; }
		[ProtoMember(4)]
		public bool VectorsAvailable{ get; init; }
		[ProtoMember(5)]
		public bool IsPinned { get; init; }
	}
}
