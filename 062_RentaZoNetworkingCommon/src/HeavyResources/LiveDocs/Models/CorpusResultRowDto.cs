/*
 * Protobuf wire form of one corpus row: source and target segments as SegmentDto, the owning
 * document's name, Guid and row index, alignment state, hit source, last change time and user,
 * keywords and a description.
 */
using System;
using RentaZo.CoreStructures;
using ProtoBuf;
using RentaZo.Networking.Common.Model.Segments.Converters;
using RentaZo.Networking.Common.Models.Segments;

namespace RentaZo.Networking.Common.HeavyResources.LiveDocs.Models
{
	[ProtoContract]
	public class CorpusResultRowDto
	{
		#region Delayed Property (11)

		[ProtoMember(1)]
		public SegmentDto SourceSegment { get; init; }

		[ProtoMember(2)]
		public SegmentDto TargetSegment { get; init; }

		[ProtoMember(3)]
		public string DocumentName { get; init; }

		[ProtoMember(4)]
		public Guid DocumentGuid { get; init; }

		/// <summary>
		/// Unsigned, so a row index can't be negative.
		/// </summary>
		[ProtoMember(5)]
		public uint DocumentRowIndex { get; init; }

		[ProtoMember(6)]
		public bool AlignmentFinished { get; init; }

		[ProtoMember(7)]
		public CorpusHitSourcesDto HitSource { get; init; }

		[ProtoMember(8)]
		public DateTime LastModified { get; init; }

		[ProtoMember(9)]
		public string UserName { get; init; }

		[ProtoMember(10)]
		public string[] Keywords { get; init; }

		[ProtoMember(11)]
		public string Description { get; init; }
        #endregion Delayed Property
	}
}
