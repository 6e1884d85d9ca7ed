/*
 * Extension methods that align a local row list with a received list of segment GUIDs to find
 * split/join regions, then cut those regions wherever a row cannot be split or joined.
 * FindSplitJoinedRegions produces paired local/received ranges, and RefineSplitJoinedRegions
 * breaks each pair into matching sub-ranges, logging and throwing when the two sides disagree.
 * CheckChangesAndSetSynchFlags and CheckImageInfoChangesAndSetSyncFlags compare old and new values
 * and raise LocalCopyChanged* flags on the new object's storage interface; IsServerSyncNeed
 * reports LocalCopyAnyChanged from that same interface. Smaller helpers filter embedded matches,
 * test a segment's language, join row ranges and compute a minimum content version, and
 * DocumentFilteringOptions holds find/filter settings.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using System.Linq;
using System.Collections.ObjectModel;
using RentaZo.CoreStructures;
using System.Text;
using RentaZo.Common.Utils;
using RentaZo.Common.Model;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation
{
	public static class DocumentExtensions 
	{
		#region SplitJoin

		/// <summary>
		/// Public static and off by default; when true, FindSplitJoinedRegions runs extra
		/// consistency checks that log and throw, and the setting applies to every caller in the
		/// process.
		/// </summary>
		public static bool SplitJoinAssertsAreActive = false;

		/// <summary>
		/// Each input region is cut on both sides by refineSplitJoinRanges, and the pieces are
		/// paired by index; both sides must yield the same number of pieces or the method logs and
		/// throws. Example: local [4,9) with a blocking row at 5 gives [4,6),[6,9), so the received
		/// side must also give two pieces.
		/// </summary>
		public static List<SplitJoinRegion> RefineSplitJoinedRegions(this ReadOnlyCollection<TranslationRowImpl> doc, List<SplitJoinRegion> splitJoinRegions, ReadOnlyCollection<TranslationRowImpl> updaterRows)
		{
			var result = new List<SplitJoinRegion>();
			foreach (var splitJoinRegion in splitJoinRegions)
			{
				var cSplitJoinRegion = splitJoinRegion;
				// A region with a single local row is kept whole, and its received side is not
				// refined at all.
				if(cSplitJoinRegion.LocalDocument.Length==1)
				{ //dovetail size can maximum 1
					result.Add(cSplitJoinRegion);
					continue; 
				}

				var localRefinedRanges = refineSplitJoinRanges(cSplitJoinRegion.LocalDocument, doc);
				var receivedRefinedRanges = refineSplitJoinRanges(cSplitJoinRegion.ReceivedSegments, updaterRows);

				//we have to refine the 1-1 ranges in the split joined region, such as if a segment is
				// not to be split nor joined, then we have to remove it, so we have the longest part of the
				// split/join region that matches in both

				if(localRefinedRanges.Count!=receivedRefinedRanges.Count)
				{
					// This throws, so the pairing loop below only ever runs when both lists have
					// equal length.
					writeDetailedErrorMessageInLogThrowException(doc, updaterRows, cSplitJoinRegion, localRefinedRanges, receivedRefinedRanges);
				}
				for(int i = 0; i < localRefinedRanges.Count; i++)
				{
					result.Add(new SplitJoinRegion
					{
						LocalDocument = localRefinedRanges[i],
						ReceivedSegments = receivedRefinedRanges[i]
					});
				}
			}
			return result;
		}

		/// <summary>
		/// Builds a multi-line diagnostic covering the region's half-open bounds, both row counts,
		/// each row's JoinWithNextAllowed inside the region and both refined range lists; it writes
		/// the text with Log.WriteError and throws it as a System.Exception, so it never returns
		/// normally.
		/// </summary>
		private static void writeDetailedErrorMessageInLogThrowException(ReadOnlyCollection<TranslationRowImpl> doc, ReadOnlyCollection<TranslationRowImpl> updaterRows, SplitJoinRegion region, List<IntRange> localRefinedRanges, List<IntRange> recievedRefinedRanges)
		{
			var errorMsg = new StringBuilder();
			errorMsg.AppendLine("Refining split/join regions failed!");
			var splitJoinRegion = "splitJoinRegion: ";

			splitJoinRegion += string.Format("<LocalDocument: [{0}-{1}), length: {2}>", region.LocalDocument.Start, region.LocalDocument.End, region.LocalDocument.Length);
			splitJoinRegion += string.Format("<ReceivedSegments: [{0}-{1}), length: {2}>", region.ReceivedSegments.Start, region.ReceivedSegments.End, region.ReceivedSegments.Length);
			errorMsg.AppendLine(splitJoinRegion);
			errorMsg.AppendLine(string.Format("LocalDocumentInfo_SegmentCount: {0}",doc.Count));

			var splitJoinRegionDlog = "LocalDocumentInfo_JoinWithNextAllowed: ";
			for(int i = region.LocalDocument.Start; i < region.LocalDocument.End; i++)
			{
				splitJoinRegionDlog += string.Format ("<{0} {1}>", i, doc[i].Decoration.JoinWithNextAllowed);
			}
			errorMsg.AppendLine(splitJoinRegionDlog);
			errorMsg.AppendLine(string.Format("ReceivedSegmentsInfo_SegmentCount: {0}",updaterRows.Count));
			splitJoinRegionDlog = "ReceivedSegmentsInfo_JoinWithNextAllowed: ";
			for(int i = region.ReceivedSegments.Start; i < region.ReceivedSegments.End; i++)
			{
				splitJoinRegionDlog += string.Format ("<{0} {1}>", i, updaterRows[i].Decoration.JoinWithNextAllowed);
			}
			errorMsg.AppendLine(splitJoinRegionDlog);

			var localRefinedRangesDlog = "localRefinedRanges: ";
			foreach (var localRefinedRange in localRefinedRanges)
			{
				localRefinedRangesDlog += string.Format("<[{0}-{1}), length: {2}>", localRefinedRange.Start, localRefinedRange.End, localRefinedRange.Length);
			}

			errorMsg.AppendLine(localRefinedRangesDlog);
			var recievedRefinedRangesDlog = "recievedRefinedRanges: ";
			foreach (var recievedRefinedRange in recievedRefinedRanges)
			{
				recievedRefinedRangesDlog += string.Format("<[{0}-{1}), length: {2}>", recievedRefinedRange.Start, recievedRefinedRange.End, recievedRefinedRange.Length);
			}
			errorMsg.AppendLine(recievedRefinedRangesDlog);

			var errMsg = errorMsg.ToString();
			Log.WriteError(errMsg);
			throw new System.Exception(errMsg);
		}

		/// <summary>
		/// Each row carrying a CannotSplit or CannotJoin reason closes the current piece including
		/// itself, and the next piece starts just after it; rows left at the end form a final
		/// piece. Example: region [4,9) with blocked rows 5 and 7 gives [4,6),[6,8),[8,9); if only
		/// row 8 is blocked the result is just [4,9). An empty region yields an empty list.
		/// </summary>
		private static List<IntRange> refineSplitJoinRanges(IntRange region, ReadOnlyCollection<TranslationRowImpl> doc)
		{
			var result = new List<IntRange>();
			var start = region.Start;
			for(int i = region.Start; i < region.End; i++)
			{
				if(doc[i].Decoration.NoSplitJoinReasons.Any(nsj => nsj.Type == NoSplitJoinReason.Kind.CannotSplit || nsj.Type == NoSplitJoinReason.Kind.CannotJoin))
				{
					result.Add(IntRange.CreateFromStartEnd(start, i + 1));
					start = i + 1;
				}
			}
			if(start < region.End)
			{
				result.Add(IntRange.CreateFromStartEnd(start, region.End));
			}
			return result;
		}

		/// <summary>
		/// Walks both sequences with one cursor each; equal GUIDs advance both. At a mismatch it
		/// scans forward in the received list for the next GUID that also exists locally, records
		/// the gap up to it as one region and jumps both cursors there. Example: local A,B,C,D and
		/// received A,X,Y,D: at index 1, X and Y are not local and D is local row 3, giving local
		/// [1,3) and received [1,3), after which D matches.
		/// </summary>
		public static List<SplitJoinRegion> FindSplitJoinedRegions(this IList<TranslationRowImpl> doc, List<Guid> guidsOfOtherSourceSegmentCollection)
		{
			// Two empty inputs give no regions, but exactly one empty input throws
			// ArgumentException.
			if(doc.Count == 0 && guidsOfOtherSourceSegmentCollection.Count == 0)
				return new List<SplitJoinRegion>();
			if(doc.Count == 0 || guidsOfOtherSourceSegmentCollection.Count == 0)
				throw new ArgumentException();

			// If RowIDs repeat, the later row index wins.
			var segmentGuidToRow = new Dictionary<Guid, int>();
			for(int i = 0; i < doc.Count; i++)
			{
				segmentGuidToRow[doc[i].RowID] = i;
			}

			int rowIdxInOtherSegments = 0;
			int rowIdxInData = 0;

			var result = new List<SplitJoinRegion>();
			do
			{
				// Rows that agree produce no region; only mismatches start one.
				if(guidsOfOtherSourceSegmentCollection[rowIdxInOtherSegments] == doc[rowIdxInData].RowID)
				{
					rowIdxInOtherSegments++;
					rowIdxInData++;
					continue;

				}
				bool found = false;
				for(int nextMatch = rowIdxInOtherSegments; nextMatch < guidsOfOtherSourceSegmentCollection.Count; nextMatch++)
				{
					var segmentToFind = guidsOfOtherSourceSegmentCollection[nextMatch];
					if(!segmentGuidToRow.ContainsKey(segmentToFind))
						continue;
					// With asserts on, these checks require the found local row to lie beyond the
					// data cursor and nextMatch to lie beyond the received cursor, so both sides
					// of the region are non-empty. The scan starts at the current received index,
					// so a current GUID that exists locally at another position fails the second
					// check.
					if (SplitJoinAssertsAreActive)
					{
						if(segmentGuidToRow[segmentToFind] - 1 < rowIdxInData)
						{
							var errorMessage = new StringBuilder();
							errorMessage.AppendLine(string.Format("Assertion failed: segmentGuidToRow[segmentToFind] - 1 >= rowIdxInData ({0} >= {1})", (segmentGuidToRow[segmentToFind] - 1), rowIdxInData));

							errorMessage.AppendLine("segmentGuidToRow:" + Environment.NewLine + string.Join(Environment.NewLine, segmentGuidToRow.Select(i => string.Format("{0} -> {1}", i.Key, i.Value))));
							errorMessage.AppendLine("guidsOfOtherSourceSegmentCollection:" + Environment.NewLine + string.Join(Environment.NewLine, guidsOfOtherSourceSegmentCollection.Select(i => i.ToString())));
							Log.WriteError(errorMessage.ToString());
							throw new Exception("Assertion failed: segmentGuidToRow[segmentToFind] - 1 >= rowIdxInData");
						}
						if(nextMatch - 1 < rowIdxInOtherSegments)
						{
							var errorMessage = new StringBuilder();
							errorMessage.AppendLine(string.Format("Assertion failed: nextMatch - 1 < rowIdxInOtherSegments ({0} >= {1})", (nextMatch- 1), rowIdxInOtherSegments));

							errorMessage.AppendLine("segmentGuidToRow:" + Environment.NewLine + string.Join(Environment.NewLine, segmentGuidToRow.Select(i => string.Format("{0} -> {1}", i.Key, i.Value))));
							errorMessage.AppendLine("guidsOfOtherSourceSegmentCollection:" + Environment.NewLine + string.Join(Environment.NewLine, guidsOfOtherSourceSegmentCollection.Select(i => i.ToString())));
							Log.WriteError(errorMessage.ToString());
							throw new Exception("Assertion failed: nextMatch - 1 < rowIdxInOtherSegments");

						}
					}
					result.Add(new SplitJoinRegion
					{
						LocalDocument = IntRange.CreateFromStartEnd(rowIdxInData, segmentGuidToRow[segmentToFind]),
						ReceivedSegments = IntRange.CreateFromStartEnd(rowIdxInOtherSegments, nextMatch),
					});
					// Both cursors land on the shared GUID, so the next loop pass takes the
					// matching branch; with asserts on, the check below confirms this.
					rowIdxInOtherSegments = nextMatch;
					rowIdxInData = segmentGuidToRow[segmentToFind];
					if(SplitJoinAssertsAreActive && guidsOfOtherSourceSegmentCollection[rowIdxInOtherSegments] != doc[rowIdxInData].RowID)
					{
						Log.WriteError(string.Format("Assertion failed: guidsOfOtherSourceSegmentCollection[rowIdxInOtherSegments] == doc[rowIdxInData].RowID ({0} >= {1})", guidsOfOtherSourceSegmentCollection[rowIdxInOtherSegments], doc[rowIdxInData].RowID));
						throw new Exception("Assertion failed: guidsOfOtherSourceSegmentCollection[rowIdxInOtherSegments] == doc[rowIdxInData].RowID");
					}
					found = true;
					break;
				}
				if(!found)
				{
					// No later shared GUID exists, so everything left on both sides becomes one
					// trailing region and the scan ends.
					result.Add(new SplitJoinRegion
					{
						LocalDocument = IntRange.CreateFromStartEnd(rowIdxInData, doc.Count),
						ReceivedSegments = IntRange.CreateFromStartEnd(rowIdxInOtherSegments, guidsOfOtherSourceSegmentCollection.Count),
					});
					break;
				}
			} while(rowIdxInOtherSegments < guidsOfOtherSourceSegmentCollection.Count && rowIdxInData < doc.Count);
			return result;
		}
		#endregion 

		/// <summary>
		/// Five aspects are compared, and for each one that differs the matching LocalCopyChanged*
		/// flag on the new row's decoration is set to true. Flags are only raised here and never
		/// cleared, so flags from earlier calls stay set; the return value reflects only this
		/// comparison.
		/// </summary>
		public static bool CheckChangesAndSetSynchFlags(this TranslationRow newRow, TranslationRow oldRow)
		{
			var decoration = newRow.Decoration as IRowDecorationStorage;

			bool hasChanges = false;

			if(newRow.RowChangedDesktopDocumentsContent(oldRow))
			{
				decoration.LocalCopyChangedContent = hasChanges = true;
			}

			if(newRow.Decoration.HasWarningIgnoreFlagChanged(oldRow.Decoration))
			{
				decoration.LocalCopyChangedIgnoredWarning = hasChanges = true;
			}

			if(newRow.Decoration.CommentsHaveChanged(oldRow.Decoration))
			{
				decoration.LocalCopyChangedComment = hasChanges = true;
			}

			if(newRow.Decoration.HasWarningChanges(oldRow.Decoration))
			{
				decoration.LocalCopyChangedWarnings = hasChanges = true;
			}

			if(newRow.Decoration.HasRangeChanges(oldRow.Decoration))
			{
				decoration.LocalCopyChangedSegmentRanges = hasChanges = true;
			}

			return hasChanges;
		}

		#region always in sync since changing content wont find it due to a segment hash that changes lazily
		/// <summary>
		/// Returns the decoration's LocalCopyAnyChanged value through the storage interface;
		/// nothing is compared here.
		/// </summary>
		public static bool IsServerSyncNeed(this TranslationRow row)
		{
			return (row.Decoration as IRowDecorationStorage).LocalCopyAnyChanged;
		}
		#endregion 

		/// <summary>
		/// Follows the same pattern for images: the property and localized-file differences each
		/// raise their own flag on the new info, and the method returns whether either one
		/// differed.
		/// </summary>
		public static bool CheckImageInfoChangesAndSetSyncFlags(this ImageDocumentInfo newInfo, ImageDocumentInfo oldInfo)
		{
			IDocumentImageInfoStorage newInfoStorage = (IDocumentImageInfoStorage)newInfo;
			bool hasChanges = false;

			if(newInfo.ImageDataContentChanged(oldInfo))
			{
				newInfoStorage.LocalCopyChangedImageProperties = hasChanges = true;
			}

			if(newInfo.ImageDataLocalizedFileChanged(oldInfo))
			{
				newInfoStorage.LocalCopyChangedLocalizedImageFile = hasChanges = true;
			}
			return hasChanges;
		}

		/// <summary>
		/// Returns true at the first difference among the segments, states, flags, inserted match,
		/// commit info, errors and LQA errors; false means every listed item is equal.
		/// </summary>
		private static bool RowChangedDesktopDocumentsContent(this TranslationRow a, TranslationRow b)
		{
			if(!Segment.Equals(a.Source, b.Source))
				return true;
			if(!Segment.Equals(a.Target, b.Target))
				return true;
			if (!Segment.Equals (a.Decoration.OriginalSource, b.Decoration.OriginalSource))
				return true;

			if(a.Decoration.TranslationState != b.Decoration.TranslationState)
				return true;
			if(a.Decoration.Locked != b.Decoration.Locked)
				return true;
			if(a.Decoration.LastModifiedRole != b.Decoration.LastModifiedRole)
				return true;

			// A match present on only one side counts as a change; when both are null the rows are
			// equal here.
			if((a.Decoration.InsertedMatch == null) != (b.Decoration.InsertedMatch == null))
				return true;
			if(a.Decoration.InsertedMatch != null && !a.Decoration.InsertedMatch.Equals(b.Decoration.InsertedMatch))
				return true;

			if(a.Decoration.MaxLengthChars != b.Decoration.MaxLengthChars)
				return true;

			if(a.Decoration.MultipleExactMatches != b.Decoration.MultipleExactMatches)
				return true;
			if (a.Decoration.HitForOriginalSegementVersion != b.Decoration.HitForOriginalSegementVersion)
				return true;
			if (a.Decoration.Propagated != b.Decoration.Propagated)
				return true;
			if (a.Decoration.AutoPropagateDisabled != b.Decoration.AutoPropagateDisabled)
				return true;

			// These checks run in both directions, so commit info is compared as a set: order and
			// repeated entries do not count as changes.
			if(a.Decoration.CommitInfo.Any(x => !b.Decoration.CommitInfo.Any(y => x.Equals(y))))
				return true;
			if(b.Decoration.CommitInfo.Any(x => !a.Decoration.CommitInfo.Any(y => x.Equals(y))))
				return true;

			if (a.Decoration.HasErrorChanges(b.Decoration))
				return true;
			if (!a.Decoration.LQAErrors.Equals(b.Decoration.LQAErrors))
				return true;
			return false;
		}

		public static bool HasRangeChanges(this RowDecoration decorA, RowDecoration decorB)
		{
			// Both decorations are cast with as to RowDecorationImpl, and the three range kinds
			// are compared in turn.
			var a=decorA as RowDecorationImpl;
			var b=decorB as RowDecorationImpl;

			if(!RowDecorationImpl.SegmentRangesEqual(RowDecorationImpl.WhichRanges.AUTOSENSITIVE,a,b))
				return true;
			if(!RowDecorationImpl.SegmentRangesEqual(RowDecorationImpl.WhichRanges.AUTOINSENSITIVE,a,b))
				return true;
			if(!RowDecorationImpl.SegmentRangesEqual(RowDecorationImpl.WhichRanges.EXPLICIT,a ,b))
				return true;
			return false;
		}

		public static bool HasErrorChanges(this RowDecoration a, RowDecoration b)
		{
			return a.Errors.HasErrorWarningChanges(b.Errors);
		}
		public static bool HasWarningChanges(this RowDecoration a, RowDecoration b)
		{
			return a.Warnings.HasErrorWarningChanges(b.Warnings);
		}
		/// <summary>
		/// Entries are matched only by Fingerprint, in both directions, so order and duplicates are
		/// ignored. Example: {f1,f1} against {f1} reports no change, while {f1} against {f2} does.
		/// </summary>
		public static bool HasErrorWarningChanges(this ReadOnlyCollection<SegmentCheckInfo> a, ReadOnlyCollection<SegmentCheckInfo> b)
		{
			if(a.Any(existing => !b.Any(newInfo => newInfo.Fingerprint == existing.Fingerprint)))
				return true;
			if(b.Any(existing => !a.Any(newInfo => newInfo.Fingerprint == existing.Fingerprint)))
				return true;
			return false;
		}
		/// <summary>
		/// Every warning from either decoration is checked against both decorations' ignore state,
		/// so a warning present on only one side still counts. The IgnoreInfo output is discarded.
		/// </summary>
		public static bool HasWarningIgnoreFlagChanged(this RowDecoration a, RowDecoration b)
		{
			IgnoreInfo ignoreInfo;
			foreach(var w in a.Warnings)
			{
				if(a.IsSegmentCheckIgnored(w, out ignoreInfo) != b.IsSegmentCheckIgnored(w, out ignoreInfo))
					return true;
			}
			foreach(var w in b.Warnings)
			{
				if(a.IsSegmentCheckIgnored(w, out ignoreInfo) != b.IsSegmentCheckIgnored(w, out ignoreInfo))
					return true;
			}
			return false;
		}
		/// <summary>
		/// Comments are compared by count and then position by position, so reordering them counts
		/// as a change. When ignoreDeletedComments is set, deleted comments are removed from both
		/// lists before comparing.
		/// </summary>
		public static bool CommentsHaveChanged(this RowDecoration current, RowDecoration compare, bool ignoreDeletedComments = false)
		{
			var currentComments = current.Comments;
			var compareComments = compare.Comments;
			if (ignoreDeletedComments)
			{
				currentComments = currentComments.Where(c => !c.IsDeleted).ToList().AsReadOnly();
				compareComments = compareComments.Where(c => !c.IsDeleted).ToList().AsReadOnly();
			}
			if (currentComments.Count != compareComments.Count)
				return true;

			for (int i = 0; i < currentComments.Count; i++)
				if (!currentComments[i].Equals(compareComments[i], false))
					return true;
			return false;
		}

		public static bool ImageDataContentChanged(this ImageDocumentInfo a, ImageDocumentInfo b)
		{
			if(!a.Instructions.Equals(b.Instructions))
				return true;
			if(a.Locked != b.Locked)
				return true;
			if(a.Status != b.Status)
				return true;
			if(!a.Transcript.Equals(b.Transcript))
				return true;
			return false;
		}

		/// <summary>
		/// A change in the localized file name, including a change between null and a value, counts
		/// as changed.
		/// </summary>
		public static bool ImageDataLocalizedFileChanged(this ImageDocumentInfo a, ImageDocumentInfo b)
		{
			if((a.LocalizedImageFileName == null) != (b.LocalizedImageFileName == null))
				return true;
			if(a.LocalizedImageFileName != b.LocalizedImageFileName)
				return true;
			return false;
		}

		/// <summary>
		/// All three Get*Hits methods select embedded matches by runtime type and wrap each one in
		/// the matching hit type; the result is lazy, so it is evaluated when enumerated.
		/// </summary>
		public static IEnumerable<EmbeddedFuzzyHit> GetEmbeddedFuzzyHits(this IDocumentAccessor document, int rowIdx)
		{
			return document.GetEmbeddedSegmentMatches(rowIdx).Where(x => x is EmbeddedFuzzyExactMatch).Select(x => new EmbeddedFuzzyHit(x as EmbeddedFuzzyExactMatch));
		}
		public static IEnumerable<EmbeddedTerminologyHit> GetEmbeddedTerminologyHits(this IDocumentAccessor document, int rowIdx)
		{
			return document.GetEmbeddedSegmentMatches(rowIdx).Where(x => x is EmbeddedTerminologyMatch).Select(x => new EmbeddedTerminologyHit(x as EmbeddedTerminologyMatch));
		}
		public static IEnumerable<EmbeddedMTHit> GetEmbeddedMTHits(this IDocumentAccessor document, int rowIdx)
		{
			return document.GetEmbeddedSegmentMatches(rowIdx).Where(x => x is EmbeddedMTMatch).Select(x => new EmbeddedMTHit(x as EmbeddedMTMatch));
		}

		/// <summary>
		/// Throws on a null or empty lang. Text that is empty, or has fewer than minSegmentLength
		/// non-punctuation words, counts as matching. Example: "OK!" has one word, which is below
		/// 3, so the result is true without running detection.
		/// </summary>
		public static bool MatchesLanguage(this Segment segment, string lang, int minSegmentLength = 3)
		{
			if (string.IsNullOrEmpty(lang))
				throw new ArgumentNullException("lang");
			if (segment.FinalView.IsEmptyText)
				return true;

			AnalyzedSegment analyzedSegment = AnalyzedSegment.BuildWords(segment.FinalView);
			string[] words = (from w in analyzedSegment.Words
							  where !w.Punctuation
							  select analyzedSegment.Segment.PlainText.Substring(w.Start, w.Length)).ToArray();
			if (words.Length < minSegmentLength)
				return true;
			return Common.LanguageDetection.LanguageDetection.MatchesLanguage(segment.FinalView.PlainText, words, lang, minSegmentLength);
		}

		/// <summary>
		/// A numOfRows of 1 or less returns the existing row itself, even for 0 or a negative
		/// count; larger counts return a joined row built by GetJoinedRows.
		/// </summary>
		public static TranslationRow GetRowRangeAsOne(this TranslationDocumentCore doc, int rowIndex, int numOfRows)
		{
			if(numOfRows <= 1)
			{
				return doc.Rows[rowIndex];
			}
			TranslationRow joinedRow = doc.GetJoinedRows(rowIndex, numOfRows);
			return joinedRow;
		}

		/// <summary>
		/// Starts at NotSpecified; the first row whose source or target has tracked insertions or
		/// deletions raises the version to the track-changes minimum and stops the scan. An empty
		/// sequence returns NotSpecified.
		/// </summary>
		public static Common.MinRequiredVersion GetMinimumRequiredContentVersion(this IEnumerable<TranslationRow> rows)
		{
			Common.MinRequiredVersion version = Common.MinRequiredVersion.NotSpecified;
			foreach(var row in rows)
			{
				if (row.Source.HasInsertionsOrDeletions || row.Target.HasInsertionsOrDeletions)
				{
					version = version.IncreaseToAtLeast(ServerMinVersions.TrackChanges_MinReqVersion);
					break;
				}
			}
			return version;
		}
	}

	/// <summary>
	/// Holds find and filter settings: content patterns for source and target, search flags and an
	/// optional status filter.
	/// </summary>
	[Serializable]
	public struct DocumentFilteringOptions
	{
		public string SourceContent;
		public string TargetContent;
		public bool CaseSensitiveContent;
		public bool UseRegex;
		public bool SearchComments;
		public bool SearchContexts;
		public bool ExcludeSourceAndTarget;
		public FindMatchType MatchType;
		public bool HighlightAll;
		public RowFilterOptions StatusSettingsEx;

		/// <summary>
		/// Builds the copy through the full constructor, passing every field in its declared
		/// meaning.
		/// </summary>
		public DocumentFilteringOptions Clone()
		{
			var result = new DocumentFilteringOptions
				(SourceContent, TargetContent
				, CaseSensitiveContent, UseRegex
				, SearchComments, SearchContexts
				, ExcludeSourceAndTarget
				, MatchType
				, HighlightAll
				, StatusSettingsEx
				);

			return result;
		}
		/// <summary>
		/// Sets only case sensitivity; all other fields are assigned false, null or their default
		/// values.
		/// </summary>
		public DocumentFilteringOptions(bool CaseSensitive)
		{
			CaseSensitiveContent = CaseSensitive;
			UseRegex = false;
			SearchComments = false;
			SearchContexts = false;
			ExcludeSourceAndTarget = false;
			MatchType = default(FindMatchType);
			HighlightAll = false;
			SourceContent = null;
			TargetContent = null;
			StatusSettingsEx = null;
		}

		public DocumentFilteringOptions(string sourceContent, string targetContent, bool caseSensitiveContent, bool isRegularExpression, bool searchComments, bool searchContexts, bool excludeSourceAndTarget, FindMatchType matchType, bool highlightAll, RowFilterOptions statusSettings)
		{
			CaseSensitiveContent = caseSensitiveContent;
			UseRegex = isRegularExpression;
			SourceContent = sourceContent;
			TargetContent = targetContent;
			StatusSettingsEx = statusSettings;
			SearchComments = searchComments;
			SearchContexts = searchContexts;
			ExcludeSourceAndTarget = excludeSourceAndTarget;
			MatchType = matchType;
			HighlightAll = highlightAll;
		}

		/// <summary>
		/// Only the two content strings and the status filter decide this; flags such as UseRegex
		/// or HighlightAll alone still count as no filtering.
		/// </summary>
		public bool IsNoFiltering()
		{
			return
				(SourceContent == null || SourceContent == "")
				&& (TargetContent == null || TargetContent == "")
				&& StatusSettingsEx == null;
		}
	}
}
