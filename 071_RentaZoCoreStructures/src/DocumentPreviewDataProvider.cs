/*
 * Exposes the preview data of one document, identified by its Guid, out of a shared
 * IPreviewDataSource that holds the rows of many documents. Structural label positions, which map
 * each label to the row where it first occurs, are handed in from outside through
 * SetStructuralLabelPositions. They must be set before StructuralLabels or either label query is
 * used, because those read the dictionary directly. GetSegmentPartsForStructuralLabel walks the
 * rows from that position and gathers the characters that belong to the label into
 * SegmentPartForPreview pieces. It stops early when the attached UI cancellation token is
 * signalled. The remaining members forward to the data source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RentaZo.CoreStructures;

namespace RentaZo.CoreStructures
{
	public class DocumentPreviewDataProvider
	{
		public enum SourceOrTargetSide
		{
			Source,
			Target
		}

		private readonly Guid documentGuid;
		private readonly string targetLanguage;
		private readonly IPreviewDataSource previewDataSource;

		/// <summary>
		/// Maps a label to its starting row index. It stays null until SetStructuralLabelPositions
		/// runs, so StructuralLabels and both label queries throw NullReferenceException before
		/// then.
		/// </summary>
		private Dictionary<int, int> structuralLabelPositions;
		/// <summary>
		/// Holds at most one attached token. None means nothing is attached, and
		/// IsTokenancellationRequested then returns false.
		/// </summary>
		private CancellationToken uiCancellationToken = CancellationToken.None;

		public DocumentPreviewDataProvider(Guid documentGuid, string targetLanguage, IPreviewDataSource previewDataSource)
		{
			this.documentGuid = documentGuid;
			this.targetLanguage = targetLanguage;
			this.previewDataSource = previewDataSource;
		}

		public Guid DocumentGuid
		{
			get { return documentGuid; }
		}

		public string TargetLanguage
		{
			get { return targetLanguage; }
		}

		public string PreviewFolderPath
		{
			get { return previewDataSource.PreviewPaths[documentGuid]; }
		}

		public TagDefinition TagDefinition
		{
			get { return previewDataSource.TagDefinitions[documentGuid]; }
		}

		public HashSet<int> StructuralLabels
		{
			// Returns a fresh copy of the keys, so a caller that changes the set does not alter
			// the stored positions.
			get { return new HashSet<int>(structuralLabelPositions.Keys); }
		}

		/// <summary>
		/// The dictionary is stored by reference, so later changes to it by the caller are seen
		/// here.
		/// </summary>
		public void SetStructuralLabelPositions(Dictionary<int, int> structuralLabelPositions)
		{
			this.structuralLabelPositions = structuralLabelPositions;
		}

		/// <summary>
		/// Attaching the token that is already attached does nothing. Attaching a different token
		/// while one is attached throws, so the caller must detach the first one before attaching
		/// another.
		/// </summary>
		public void AttachedCanellationToken(CancellationToken cancellation)
		{
			if(uiCancellationToken == cancellation)
			{
				return;
			}
			if(uiCancellationToken == CancellationToken.None)
			{
				uiCancellationToken = cancellation;
			}
			else
			{
				throw new Exception("For a document preview data provider only one cancellation toke is licensed. Invalid operation exception'");
			}
		}

		/// <summary>
		/// Passing any token other than the attached one throws. Passing None while nothing is
		/// attached matches and leaves the state unchanged.
		/// </summary>
		public void DetachedCancellationToken(CancellationToken cancellation)
		{
			if(uiCancellationToken == cancellation)
			{
				uiCancellationToken = CancellationToken.None;
			}
			else
			{
				throw new Exception("Only the token already entered can be removed. Invalid operation exception'");
			}
		}

		public bool IsTokenancellationRequested()
		{
			return uiCancellationToken.IsCancellationRequested;
		}

		/// <summary>
		/// Returns an empty list for an unknown label. A null sourceOrTarget picks the target per
		/// row and falls back to the source; an explicit side always uses that side. Parts come one
		/// per row, in row order, until the label's text ends.
		/// </summary>
		public List<SegmentPartForPreview> GetSegmentPartsForStructuralLabel(int structuralLabel, SourceOrTargetSide? sourceOrTarget = null)
		{//we have to call RecalculateStructuralLabelPositionsIfNeeded in the container class
			List<SegmentPartForPreview> spfpList = new List<SegmentPartForPreview>();
			if (!structuralLabelPositions.ContainsKey(structuralLabel))
			{
				return spfpList;
			}
			int segmentIndex = structuralLabelPositions[structuralLabel];
			bool processingStarted = false;
			// Rows that are null or belong to another document sharing the data source are skipped
			// without ending the scan.
			while (segmentIndex < previewDataSource.AllRowCount)
			{
				if (IsTokenancellationRequested())
				{
					return spfpList;
				}
				TranslationRowForPreview trow = previewDataSource.GetRowForPreview(segmentIndex++);
				if (trow == null || (trow.SrcDocumentGuid != documentGuid))
				{
					continue;
				}
				// Tracks which of the row's labels the current character belongs to. It starts at
				// the row's first label and advances at each structural tag character, capped at
				// the last label.
				int trowStructLabelIdx = 0;
				// Once collection has begun, a row whose first label is a different one means the
				// label's text has ended, so the scan stops.
				if(structuralLabel != trow.StructuralLabels[trowStructLabelIdx] && processingStarted)
				{
					break;
				}
				SegmentBuilder sb = new SegmentBuilder();
				FormattedString startingWs = FormattedString.Empty;
				FormattedString endingWs = FormattedString.Empty;
				Segment s;
				// The source is used when there is no target, or when the row is unconfirmed and
				// its target's final view is empty.
				if (!sourceOrTarget.HasValue)
				{
					s = trow.Target;
					if (s == null || (!trow.IsConfirmed && s.FinalView.IsEmpty))
					{
						s = trow.Source;
					}
				}
				else 
				{
					switch (sourceOrTarget.Value)
					{
						case SourceOrTargetSide.Source:
							s = trow.Source;
							break;
						case SourceOrTargetSide.Target:
							s = trow.Target;
							break;
						default:
							throw new Exception("Unexpected case");
					}
				}
				bool brk = false;
				for (int i = 0; i < s.FinalText.Length; ++i)
				{
					FormattedChar c = s.FinalText[i];
					// Example: a row with labels [5,6] and text "ab", a structural tag, then "cd".
					// The tag moves the index to 6, so for label 5 the part closes at the tag. For
					// label 6 the characters a and b are skipped.
					if(c.IsStructuralTag && trowStructLabelIdx < trow.StructuralLabels.Length - 1)
					{
						trowStructLabelIdx++;
					}
					if(structuralLabel != trow.StructuralLabels[trowStructLabelIdx])
					{
						if(!processingStarted)
						{
							continue;
						}
						// The external id is picked at the requested label's position in
						// StructuralLabels, so ExternalPreviewIdentifiers is read as a list
						// parallel to it.
						string extID = trow.ExternalPreviewIdentifiers[Array.IndexOf<int>(trow.StructuralLabels, structuralLabel)];
						spfpList.Add(new SegmentPartForPreview(sb.ToSegment(), extID, startingWs, endingWs, trow.SegmentIndex));
						brk = true;
						break;
					}
					processingStarted = true;
					// Row whitespace is attached only when the part reaches the segment's first or
					// last character, that is, when the part touches that edge of the segment.
					if (i == 0)
					{
						startingWs = trow.StartingWhitespaces;
					}
					if (i == s.FinalText.Length - 1)
					{
						endingWs = trow.EndingWhitespaces;
					}
					if (c.IsInlineTag)
					{
						sb.AppendInlineTag(s.FinalView.GetInlineTagAtPos(i));
					}
					else
					{
						if (!c.IsStructuralTag)
						{
							sb.AppendFormattedChar(c);
						}
						else
						{
							// A structural tag that would start a part is not appended, so parts
							// never begin with one.
							if (sb.Length > 0) 
							{
								sb.AppendFormattedChar(c);
							}
						}
					}
				}
				// The label ended inside this row, so no later row can add to it.
				if(brk)
				{
					break;
				}
				// The label ran to the end of this row and may continue into the next row, so the
				// scan goes on.
				string extId = trow.ExternalPreviewIdentifiers[Array.IndexOf<int>(trow.StructuralLabels, structuralLabel)];
				spfpList.Add(new SegmentPartForPreview(sb.ToSegment(), extId, startingWs, endingWs, trow.SegmentIndex));
				processingStarted = true;
			}
			return spfpList;
		}

		/// <summary>
		/// Collects consecutive row indexes from the label's starting row until a row whose first
		/// label is greater than the requested one. Example: for label 7, with rows whose first
		/// labels are 7, 7 and 8, it returns the first two indexes. An unknown label throws
		/// KeyNotFoundException. Rows here are not checked for document or cancellation.
		/// </summary>
		public List<int> GetSegmentIndexesForStructuralLabel(int structuralLabel)
		{//we have to call RecalculateStructuralLabelPositionsIfNeeded in the container class
			List<int> segmentIndexList = new List<int>();
			int segmentIndex = structuralLabelPositions[structuralLabel];
			while (segmentIndex < previewDataSource.AllRowCount)
			{
				TranslationRowForPreview trow = previewDataSource.GetRowForPreview(segmentIndex);
				if (structuralLabel < trow.StructuralLabels.First())
				{
					break;
				}
				segmentIndexList.Add(segmentIndex);
				segmentIndex++;
			}
			return segmentIndexList;
		}

		public bool SourceRTL
		{
			get { return previewDataSource.SourceRTL; }
		}

		public bool TargetRTL
		{
			get { return previewDataSource.TargetRTL; }
		}

		public TranslationRowForPreview GetRowForPreview(int rowIndex)
		{
			return previewDataSource.GetRowForPreview(rowIndex);
		}

		public TranslationRowForPreview GetRowForPreview(Guid rowGuid)
		{
			return previewDataSource.GetRowForPreview(rowGuid);
		}

		/// <summary>
		/// Tag content lookup is scoped to this provider's document Guid.
		/// </summary>
		public string GetTagContentForPreview(string mqTag)
		{
			return previewDataSource.GetTagContentForPreview(documentGuid, mqTag);
		}
	}
}
