/*
 * Per-document result of an XTranslate run: the document's Guid plus counts of candidates,
 * XTranslated rows and total rows, each set once through init accessors.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.XTranslate
{
	[ProtoContract]
	public class XTranslateDocumentResultDto
	{
		[ProtoMember( 1 )]
		public Guid DocumentGuid { get; init; }

		[ProtoMember( 2 )]
		public int NumberOfCandidates { get; init; }

		[ProtoMember( 3 )]
		public int NumberOfXTranslatedRows { get; init; }

		[ProtoMember( 4 )]
		public int NumberOfRows { get; init; }
	}
}
