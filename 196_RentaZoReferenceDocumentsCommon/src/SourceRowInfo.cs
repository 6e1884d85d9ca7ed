/*
 * Pairs a source row GUID with its source segment; Empty is one shared instance holding no
 * segment.
 */
using System;
using RentaZo.CoreStructures;

namespace
	RentaZo.ReferenceDocuments.Common
{
	public class SourceRowInfo
	{
		public readonly Guid SourceRowGuid;
		public readonly Segment SourceSegment;

		public SourceRowInfo(Guid sourceRowGuid, Segment sourceSegment)
		{
			this.SourceSegment = sourceSegment;
			this.SourceRowGuid = sourceRowGuid;
		}

		public static readonly SourceRowInfo Empty = new SourceRowInfo(Guid.Empty, null);
	}
}
