/*
 * Protobuf form of a term base hit, carrying the entry as a TbEntryDto along with the matched
 * source and target terms and where they sit in the segment.
 */
using System;
using RentaZo.Termbase.Common.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.WebTrans.LookupDtos
{
	[ProtoContract]
	public class TbHitDto
	{
		[ProtoMember(1)]
		public TbEntryDto TbEntry;
		[ProtoMember(2)]
		public string SourceLang;
		[ProtoMember(3)]
		public int SourceTermIndex;
		[ProtoMember(4)]
		public string SourceTerm;
		[ProtoMember(5)]
		public string TargetLang;
		[ProtoMember(6)]
		public int TargetTermIndex;
		[ProtoMember(7)]
		public string TargetTerm;
		[ProtoMember(8)]
		public int MatchRate;
		/// <summary>
		/// Int form of a CharIndex: ToDto reads .Value and ToTBHit casts it back.
		/// </summary>
		[ProtoMember(9)]
		public int StartPosInSegment;
		[ProtoMember(10)]
		public int LengthInSegment;
		[ProtoMember(11)]
		public string QTermWebAddress;
		[ProtoMember(12)]
		public string SourceTbName;
		[ProtoMember(13)]
		public Guid TbGuid;
		[ProtoMember(14)]
		public bool SourceTbIsReadOnly;
		[ProtoMember(15)]
		public int Rank;
	}
}
