/*
 * Holds one DocumentPreviewDataProvider for each member document of a shared data source, keyed by
 * document Guid. It also computes the label positions those providers need.
 * RecalculateStructuralLabelPositionsIfNeeded must run before any provider's label queries. It
 * scans every row once and gives each provider its own label-to-row dictionary.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.CoreStructures
{
    public class DocumentPreviewDataProviderContainer : Dictionary<Guid, DocumentPreviewDataProvider>
    {
		public readonly IPreviewDataSource PreviewDataSource;
		/// <summary>
		/// Set after the first computation, so later calls skip the scan unless forceRecalculation
		/// is true.
		/// </summary>
		private bool structuralLabelPositionsAreCalculated = false;

		public DocumentPreviewDataProviderContainer(string targetLangCode, IPreviewDataSource previewDataSource)
		{
			this.PreviewDataSource = previewDataSource;
			foreach (Guid docGuid in previewDataSource.MemberDocumentGuids)
			{
				Add(docGuid, new DocumentPreviewDataProvider(docGuid, targetLangCode, previewDataSource));
			}
		}

		public void RecalculateStructuralLabelPositionsIfNeeded(bool forceRecalculation)
		{
			if(!forceRecalculation && structuralLabelPositionsAreCalculated)
			{
				return;
			}
			Dictionary<Guid, Dictionary<int, int>> documentStructLabelPositions = new Dictionary<Guid, Dictionary<int, int>>();
			foreach (Guid docGuid in Keys)
			{
				documentStructLabelPositions.Add(docGuid, new Dictionary<int, int>());
			}
			// Each label keeps the SegmentIndex of the first row that carries it, and later rows
			// leave it unchanged. Example: label 4 on rows 10 and 11 maps to 10. The provider
			// later uses that value as the row index to start scanning from.
			for (int segIdx = 0; segIdx < PreviewDataSource.AllRowCount; segIdx++)
			{
				TranslationRowForPreview trow = PreviewDataSource.GetRowForPreview(segIdx);
				// Rows of documents that have no provider in this container are ignored.
				if (!ContainsKey(trow.SrcDocumentGuid))
				{
					continue;
				}
				if (!documentStructLabelPositions.ContainsKey(trow.SrcDocumentGuid))
				{
					documentStructLabelPositions.Add(trow.SrcDocumentGuid, new Dictionary<int, int>());
				}
				foreach (int labelId in trow.StructuralLabels)
				{
					if (!documentStructLabelPositions[trow.SrcDocumentGuid].ContainsKey(labelId))
					{
						documentStructLabelPositions[trow.SrcDocumentGuid].Add(labelId, trow.SegmentIndex);
					}
				}
			}
			// A document with no rows receives an empty set of positions.
			foreach (KeyValuePair<Guid, Dictionary<int, int>> kvp in documentStructLabelPositions)
			{
				this[kvp.Key].SetStructuralLabelPositions(kvp.Value);
			}
			this.structuralLabelPositionsAreCalculated = true;
		}
	}
}
