/*
 * Carries one doc row as read back from storage: its storage document id, the source and target
 * segments, the raw tag bytes, and who changed the row and when. Every value is fixed at
 * construction.
 */
using System;

using Bridarix.Utils.Serialization;

using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.ReferenceDocuments.Storage {

/// <summary>
/// Segment data read from a doc row.
/// </summary>
public class RetrievedRow {
	public readonly uint    StorageDocId;
	public readonly bool    SegmentIsTarget;
	public readonly Segment SourceSeg;
	public readonly Segment TargetSeg;

	public readonly byte[] Tag;
	/// <summary>
	/// Gotta be universal time
	/// </summary>
	public readonly DateTime  Modified;
	public readonly string    Modifier;

	public RetrievedRow(uint storageDocId, bool segmentIsTarget, Segment sourceSeg, Segment targetSeg,
		byte[] tag, DateTime modified, string modifier)
	{
		this.StorageDocId = storageDocId;
		this.SegmentIsTarget = segmentIsTarget;
		this.SourceSeg = sourceSeg;
		this.TargetSeg = targetSeg;

		this.Tag = tag;
		// The constructor stores modified as given and does no time-zone conversion, so callers
		// must pass UTC as the Modified summary requires.
		this.Modified = modified;
		this.Modifier = modifier;
	}
}
}
