using System;
using RentaZo.Controls;
using RentaZo.TranslationMemory.Common;
using OlderLinkType = RentaZo.Common.AlignmentLinkType;
using OlderSegment = RentaZo.Common.Segment;
using OlderSubSegmentLookupInfo = RentaZo.Common.SubSegmentLookupInfo;
using RowTagLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;

namespace RentaZo.ReferenceDocuments.Legacy
{
	/// <summary>
	/// Built in 113 by path with 016's older reference AlignmentDocument (this part's
	/// csproj leaves it out): what that document calls and no part holds, written from its calls.
	/// Its links are 105's older link model, which the aligner it runs (225's Aligner) reads and writes, stored in
	/// the rows' AlignmentRowTag, whose Type is 196's kind: an aligner's link, a link the user made or confirmed,
	/// and a crossing (or inserted) link of the user, each way (storageData's RowTag, BuildFromStorageData).
	/// </summary>
	public static class LegacyAlignmentDocumentExtensions
	{
		public static OlderLinkType ToOlderLinkType(this RowTagLinkType type)
		{
			switch (type)
			{
				case RowTagLinkType.Confirmed: return OlderLinkType.KeepOrderUser;
				case RowTagLinkType.CrossLink: return OlderLinkType.CrossSegmentLink;
				default: return OlderLinkType.AutoOrdinary;
			}
		}

		public static RowTagLinkType ToRowTagLinkType(this OlderLinkType type)
		{
			switch (type)
			{
				case OlderLinkType.KeepOrderUser:
				case OlderLinkType.Confirmed: return RowTagLinkType.Confirmed;
				case OlderLinkType.CrossSegmentLink: return RowTagLinkType.CrossLink;
				default: return RowTagLinkType.Auto;
			}
		}

		/// <summary>performTBLookUp: the hit's id as 071's SubSegmentLookupInfo writes it ("TB#name-TB#entry").</summary>
		public static void SetIDFromTBNameAndEntryID(this OlderSubSegmentLookupInfo info, string tbName, int entryID)
		{
			info.ID = "TB#" + tbName + "-TB#" + entryID.ToString();
		}

		/// <summary>
		/// FindNext (what the older AlignmentControlEx did): the next occurrence of text in the grid rows' segments
		/// from fromPosition (its row, side and character; null: the start) up to limitPosition (its row; null: the
		/// end), in the source column (sourceOrTarget 1), the target column (2) or both, with the settings' case and
		/// whole-word rules; null when there is none.
		/// </summary>
		public static DocumentEditPosition findNext(this AlignmentDocument doc, SearchSettings ss, DocumentEditPosition fromPosition, string text, int sourceOrTarget, DocumentEditPosition limitPosition)
		{
			if (string.IsNullOrEmpty(text) || doc.GridData == null)
				return null;
			StringComparison comparison = ss.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			int lastRow = limitPosition == null ? doc.GridData.Count - 1 : Math.Min(limitPosition.row, doc.GridData.Count - 1);
			for (int row = fromPosition == null ? 0 : fromPosition.row; row <= lastRow; row++)
			{
				for (int side = DocumentEditPosition.SourceSide; side <= DocumentEditPosition.TargetSide; side++)
				{
					if (sourceOrTarget == DocumentEditPosition.SourceSide && side != DocumentEditPosition.SourceSide || sourceOrTarget == DocumentEditPosition.TargetSide && side != DocumentEditPosition.TargetSide)
						continue;
					// The search goes on after the start position: later in its own cell, then the cells after it.
					if (fromPosition != null && row == fromPosition.row && side < fromPosition.where)
						continue;
					OlderSegment seg = side == DocumentEditPosition.SourceSide ? doc.GridData[row].SourceSegment : doc.GridData[row].TargetSegment;
					string segText = seg == null ? null : seg.Text;
					if (string.IsNullOrEmpty(segText))
						continue;
					int start = fromPosition != null && row == fromPosition.row && side == fromPosition.where ? Math.Min(fromPosition.charPos, segText.Length) : 0;
					for (int ix = segText.IndexOf(text, start, comparison); ix >= 0; ix = ix + 1 < segText.Length ? segText.IndexOf(text, ix + 1, comparison) : -1)
					{
						if (ss.OnlyWholeWords && (ix > 0 && char.IsLetterOrDigit(segText[ix - 1]) || ix + text.Length < segText.Length && char.IsLetterOrDigit(segText[ix + text.Length])))
							continue;
						DocumentEditPosition found = new DocumentEditPosition();
						found.row = row;
						found.where = side;
						found.charPos = ix;
						found.Length = text.Length;
						return found;
					}
				}
			}
			return null;
		}
	}
}
