/*
 * Describes one document's LQA outcome for protobuf-net transfer: reviewer, translator, model
 * name, result and the rejected segments. Date is a plain string, so its format is whatever the
 * sender writes.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Model.LQA
{
	[ProtoContract()]
	public class DocumentLqaRejectedSegmentsDto
	{
		[ProtoMember(1)]
		public string Reviewer { get; init; }
		[ProtoMember(2)]
		public string Translator { get; init; }
		[ProtoMember(3)]
		public string Date { get; init; }
		[ProtoMember(4)]
		public string LqaModelName { get; init; }
		[ProtoMember(5)]
		public LqaResultDto Result { get; init; }
		[ProtoMember(6)]
		public string DocumentName { get; init; }
		[ProtoMember(7)]
		public Guid DocumentGuid { get; init; }
		[ProtoMember(8)]
		public List<LqaRejectedSegmentDto> RejectedSegments { get; init; }
	}
}
