/*
 * Describes one scope row with its source and target segments, metadata, decoration, row ID,
 * document and slice, plus a batch of items from one document.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	public interface IScopeItem
	{
		int RowIndex { get; }
		Segment SourceSegment { get; }
		Segment TargetSegment { get; }
		RowMeta Meta { get; }
		RowDecoration Decoration { get; }

		System.Guid RowID { get; }
		IDocumentInfo DocumentInfo { get; }
		IDocumentSliceInfo SliceInfo { get; }
	}

	public interface IScopeItemBatch
	{
		System.Collections.Generic.IEnumerable<IScopeItem> ScopeItems { get; }
		IDocumentInfo DocumentInfo { get; }
	}
}
