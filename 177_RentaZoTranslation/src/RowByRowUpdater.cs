using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RentaZo.CoreStructures;
using rentaZoResMan = RentaZo.Common.RentaZoResourceManager;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Translation
{
	class RowByRowUpdater : BilingualUpdater
	{
		public enum ITagCopyBehaviors
		{
			NoCopy = 0,
			CopyFromSource,
			ExtractFromTwIt
		}

		public enum ITagTransformationBehaviors
		{
			None = 0,
			StripFormatting
		}

		public enum TargetDiffBehaviours
		{
			UseTargetFromUpdaterDocument = 0, DiffTargetStoreChangeTracked = 1
		}


		readonly IRowMatcher rowMatcher;
		readonly RowUpdater rowUpdater;
		readonly RowUpdateConditions rowUpdateConditions;
		readonly bool markChanges;
		readonly ITagCopyBehaviors itagCopyBehavior;
		readonly LastModifierUserBehaviors lastModifUserBehavior;
		readonly ITagTransformationBehaviors itagTransformBehavior;
		private readonly TargetDiffBehaviours targetDiffBehaviour;
		public bool RecordUpdateAsAOInsertedMatch = false;

		public override LastModifierUserBehaviors LastModifierUserBehavior
		{
			get { return lastModifUserBehavior; }
		}

		#region Construction and Initialization

		public RowByRowUpdater(IRowMatcher rowMatcher, RowUpdater rowUpdater, RowUpdateConditions rowUpdateConditions,
			ITagCopyBehaviors itagCopyBehavior, ITagTransformationBehaviors itagTransformBehavior,
			LastModifierUserBehaviors lastModifUserBehavior, bool markChanges,
			TargetDiffBehaviours isChangeTracked = TargetDiffBehaviours.UseTargetFromUpdaterDocument
			)
		{
			this.rowMatcher = rowMatcher;
			this.rowUpdater = rowUpdater;
			this.rowUpdateConditions = rowUpdateConditions;
			this.itagCopyBehavior = itagCopyBehavior;
			this.itagTransformBehavior = itagTransformBehavior;
			this.lastModifUserBehavior = lastModifUserBehavior;
			this.markChanges = markChanges;
			targetDiffBehaviour = isChangeTracked;

			warningReg.Add(1, rentaZoResMan.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.SuspiciousTagTextWithoutProperFormatting.Name"),
				rentaZoResMan.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.SuspiciousTagTextWithoutProperFormatting.Text"));
			warningReg.Add(2, rentaZoResMan.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.InvalidTagContent.Name"),
				rentaZoResMan.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.InvalidTagContent.Text"));
			warningReg.Add(3, rentaZoResMan.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.SegmentLocked.Name"),
				rentaZoResMan.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.SegmentLocked.Text"));
			warningReg.Add(5, rentaZoResMan.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.SourceMismatch.Name"),
				rentaZoResMan.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.SourceMismatch.Text"));
			warningReg.Add(6, rentaZoResMan.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.ExtraTag.Name"),
				rentaZoResMan.Instance.GetTrickyString("BilingualImport.TwoColumnRtf.Warnings.ExtraTag.Text"));
		}

		#endregion

		private BilingualUpdateWarningRegistry warningReg = new BilingualUpdateWarningRegistry();

		/// <summary>
		/// Change marks are cleared on every row before matching, so after the update only rows
		/// this run changed carry the Imported mark.
		/// </summary>
		protected override BilingualUpdateReport doUpdate(IDocumentAccessor document, ReadOnlyCollection<TranslationRowImpl> updaterRows, ExternalPreviewInfo externalPreviewInfo)
		{
			BilingualUpdateReport report = new BilingualUpdateReport();

			if (markChanges)
			{
				for (int docRowIX = 0; docRowIX != document.RowCount; docRowIX++)
				{
					document.ClearChangeMark(docRowIX);
				}
			}

			IList<int> inputRowIXs = rowMatcher.GetMatchingInputRows(document, updaterRows);
			// A null match list means the input rows could not be paired with the document;
			// nothing is changed and the run is reported as skipped for bad row count.
			if (inputRowIXs == null)
			{
				report.DocResult = BilingualUpdateReport.DocResults.SkippedBadRowCount;
				return report;
			}

			// inputRowIXs is indexed by document row: entry i holds the index into updaterRows for
			// document row i, or -1 when that row has no input.
			for (int docRowIX = 0; docRowIX < inputRowIXs.Count; docRowIX++)
			{
				if (inputRowIXs[docRowIX] == -1)
					continue; // This row has no translation

				// local objects for warning recording purposes
				List<SegmentCheckInfo> currentWarnings = new List<SegmentCheckInfo>();
				List<SegmentCheckInfo> currentWarningHistory = new List<SegmentCheckInfo>();
				BilingualUpdateWarningRecorder warnRecorder = new BilingualUpdateWarningRecorder(currentWarnings, currentWarningHistory, warningReg);

				TranslationRowImpl inputRow = updaterRows[inputRowIXs[docRowIX]];
				Segment inputTarget;
				// In diff mode the target is a change-tracked diff of the current document target
				// against the imported target, not the imported target itself.
				if (targetDiffBehaviour == TargetDiffBehaviours.DiffTargetStoreChangeTracked)
				{
					inputTarget = SegmentComparer.GenerateDiff(document[docRowIX].Target, inputRow.Target);
				}
				else
				{
					inputTarget = inputRow.Target;
				}

				RowDecorationImpl newDec;

				if (itagCopyBehavior == ITagCopyBehaviors.ExtractFromTwIt)
				{
					bool hasTagWarning = false;
					// The source and target warnings are combined, so a warning raised on either
					// extraction is kept in hasTagWarning.
					Segment inputSourceExtracted = extractInlineTagsTwIt(inputRow.Source, out hasTagWarning);
					bool hasTargetTagWarning;
					Segment inputTargetExtracted = extractInlineTagsTwIt(inputTarget, out hasTargetTagWarning);
					hasTagWarning |= hasTargetTagWarning;
					inputRow = new TranslationRowImpl(inputSourceExtracted, inputTargetExtracted, inputRow.Meta, inputRow.__Decoration);
					if (hasTagWarning)
					{
						report.WarningTagProblems++;
						warnRecorder.AddWarning(2, SegmentCheckSeverities.Serious, null, true, inputRow.Target.GetHashCode());
					}
				}

				// checkConditions runs first and can record warnings 1 and 2 before a later check
				// fails; those tag counts are taken back below so a skipped row is counted only
				// under its skip reason.
				if(!checkConditions(document, docRowIX, inputRow, report, warnRecorder) || checkIsReadonly(document, docRowIX, inputRow, report, warnRecorder))
				{
					report.WarningTagProblems -= warnRecorder.GetWarningNumber(new List<int> { 1, 2 });
					continue;
				}

				// Tags are copied after the checks pass, so a row skipped above never gets its
				// target rebuilt.
				if (itagCopyBehavior == ITagCopyBehaviors.CopyFromSource)
				{
					Segment newTarget = copyInlineTags(document[docRowIX].Source, document[docRowIX].Target, inputTarget, warnRecorder);
					inputRow = new TranslationRowImpl(inputRow.Source, newTarget, inputRow.Meta, inputRow.__Decoration);
				}

				// add current warnings
				newDec = document[docRowIX].Decoration as RowDecorationImpl;
				// New warnings come first and the row's earlier warnings follow; the combined list
				// replaces the decoration's warnings before the row is written.
				currentWarningHistory.AddRange(newDec.Warnings);
				newDec.SetWarnings(currentWarningHistory);

				bool isUpdated = rowUpdater.UpdateRow(document, docRowIX, inputRow, report, warnRecorder, itagTransformBehavior);

				if (isUpdated && markChanges)
				{
					document.AddChangeMark(docRowIX, RowDecorationImpl.RowChangeMarks.Changed, null);
				}
				if (isUpdated)
				{
					report.UpdatedRowCount++;
				}
				// UpdateRow stamps the row as modified now; with KeepOriginal the time and user
				// from the input row are written back over that stamp.
				if (isUpdated && (lastModifUserBehavior == LastModifierUserBehaviors.KeepOriginal)) // we keep the change time and user set when creating inputRow, need to reset it below
				{
					((IRowDecorationStorage)document[docRowIX].Decoration).SetLastModified(inputRow.Decoration.LastModified, inputRow.Decoration.LastModifyingUser);
				}
				if (isUpdated && RecordUpdateAsAOInsertedMatch)
				{
					document.SetInsertedMatch(docRowIX, InsertedMatchHelper.CreateAsiaOnline(inputRow.Source, inputTarget));
				}
			
			}

			report.DocResult = BilingualUpdateReport.DocResults.Updated;
			return report;
		}

		#region Decisions

		bool checkConditions(IDocumentAccessor document, int docRowIX, TranslationRowImpl inputRow,
			BilingualUpdateReport report, BilingualUpdateWarningRecorder warnRecorder)
		{
			bool conditionsOK = true;

			// Source matching runs before the tag and phonetic checks, and its result is also
			// passed on so a source-side phonetic warning only blocks when the source must match.
			bool checkSource = ((rowUpdateConditions & RowUpdateConditions.SourceMustMatch) != 0);
			if (checkSource)
			{
				conditionsOK &= checkSourceMustMatch(document, docRowIX, inputRow, report, warnRecorder);
			}

			// Tag formatting is always checked so its warning is recorded, but it only blocks the
			// row when TagFormattingMustBeCorrect is set.
			bool isOKTagFormatting = checkTagFormatting(document, docRowIX, inputRow, report, warnRecorder);
			if (!isOKTagFormatting && ((rowUpdateConditions & RowUpdateConditions.TagFormattingMustBeCorrect) != 0))
			{
				conditionsOK = false;
			}

			conditionsOK &= CheckPhoneticGuide(inputRow, report, checkSource);

			// Lock and change-time checks run only while everything else passed, so a row already
			// failing gets no lock warning.
			if (conditionsOK && ((rowUpdateConditions & RowUpdateConditions.MustNotBeLocked) != 0))
			{
				conditionsOK &= checkLocked(document, docRowIX, inputRow, report, warnRecorder);
			}

			if (conditionsOK && ((rowUpdateConditions & RowUpdateConditions.MustNotHaveChanged) != 0))
			{
				conditionsOK &= checkChangeTime(document, docRowIX, inputRow, report);
			}

			return conditionsOK;
		}

		bool checkSourceMustMatch(IDocumentAccessor document, int docRowIX, TranslationRowImpl inputRow,
			BilingualUpdateReport report, BilingualUpdateWarningRecorder warnRecorder)
		{
			Segment docSource = document[docRowIX].Source;
			Segment inputSource = inputRow.Source;

			if (itagTransformBehavior == ITagTransformationBehaviors.StripFormatting)
			{
				docSource = stripFormattingForEqualityComparison(docSource);
				inputSource = stripFormattingForEqualityComparison(inputSource);
			}

			bool segmentsMatch;

			// With CopyFromSource the imported tags will be replaced from the document source, so
			// tags are compared by type and order only: each tag on both sides is renamed to its
			// running index, e.g. the third tag becomes "2".
			if (itagCopyBehavior == ITagCopyBehaviors.CopyFromSource && inputSource.FinalITags != null && inputSource.FinalITags.Length > 0)
			{
				// we need to modify the comparison based on the simple substitution of the tag formatting
				List<int> positions = new List<int>();
				List<InlineTag> substitutes = new List<InlineTag>();

				for (int cpos = 0; cpos != docSource.FinalText.Length; cpos++)
				{
					if (!docSource.FinalText[cpos].IsInlineTag) continue;

					// InlineTags with Attributes are not supported here.
					InlineTag newITag = new InlineTag(docSource.FinalView.GetInlineTagAtPos(cpos).TagType, positions.Count.ToString());

					positions.Add(cpos);
					substitutes.Add(newITag);
				}

				if(positions.Count != 0)
					docSource = SegmentBuilder.ReplaceInlineTags(docSource, positions, substitutes);

				positions = new List<int>();
				substitutes = new List<InlineTag>();

				for (int cpos = 0; cpos != inputSource.FinalText.Length; cpos++)
				{
					if (!inputSource.FinalText[cpos].IsInlineTag) continue;

					// InlineTags with Attributes are not supported here. (We apparently assume that any tag that we import will be given fresh attributes, namely num="..."/num="#NEW-TAG..." respectivelly)
					InlineTag newITag = new InlineTag(inputSource.FinalView.GetInlineTagAtPos(cpos).TagType, positions.Count.ToString());

					positions.Add(cpos);
					substitutes.Add(newITag);
				}

				if (positions.Count != 0)
					inputSource = SegmentBuilder.ReplaceInlineTags(inputSource, positions, substitutes);

				segmentsMatch = SegmentEqualityComparerFactory.BilingualImportSourceMustMatch.Equals(docSource, inputSource);
			}
			else
			{
				segmentsMatch = SegmentEqualityComparerFactory.BilingualImportSourceMustMatch.Equals(docSource, inputSource);
			}

			if (!segmentsMatch)
			{
				report.SkippedDifferentSource++;
				warnRecorder.AddWarning(5, SegmentCheckSeverities.Error, null, true, document[docRowIX].Target.GetHashCode());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Comparison copy only: char formats are removed from markers and U+200E and U+200F are
		/// dropped, so direction marks do not make sources differ.
		/// </summary>
		static Segment stripFormattingForEqualityComparison(Segment docSource)
		{
			var strippedUpSource = new SegmentBuilder();
			strippedUpSource.AppendSegment(docSource);
			strippedUpSource.RemoveAllCharFormatsFromMarkers();

			int spos = 0; // spos is the sequential position index in strippedUpSource
			while (spos < strippedUpSource.Length)
			{
				FormattedChar segmentChar = strippedUpSource.GetElementAt(spos);

				// take care of ALM, RLM and other markers that need to be ignored (not meaningful, leave them out)
				if (segmentChar.CharValue == 0x200E
					|| segmentChar.CharValue == 0x200F)
				{
					// The index is not advanced after a removal because the next element has moved
					// into this position.
					strippedUpSource.RemoveAt(spos);
					continue;
				}

				spos++;
			}
			return strippedUpSource.ToSegment();
		}

		static bool ContextHasMarker(TranslationRowImpl inputRow, string marker)
		{
			return inputRow.Meta.ContextId != null && inputRow.Meta.ContextId.Contains(marker);
		}
		
		bool checkTagFormatting(IDocumentAccessor document, int docRowIX, TranslationRowImpl inputRow,
			BilingualUpdateReport report, BilingualUpdateWarningRecorder warnRecorder)
		{
			// The marker is placed in the context id by the bilingual reader when it found tag
			// text without tag formatting; any such row fails this check.
			if (ContextHasMarker(inputRow, "#MQ-TwoColRtf-TagFormatWarning") ||
				ContextHasMarker(inputRow, "#MQ-TableDocx-TagFormatWarning"))
			{
				report.WarningTagProblems++;
				warnRecorder.AddWarning(1, SegmentCheckSeverities.Serious, null, true, inputRow.Target.GetHashCode());
				return false;
			}
			return true;
		}

		// This does not conflict with the source being changed: that is handled separately
		static bool CheckPhoneticGuide(TranslationRowImpl inputRow, BilingualUpdateReport report, bool sourceMustMatch)
		{
			bool targetPhoneticWarning = ContextHasMarker(inputRow, "#MQ-TableDocx-PhoneticGuideWarning");
			bool sourcePhoneticWarning = ContextHasMarker(inputRow, "#MQ-TableDocx-SourcePhoneticGuideWarning");
			
			// A target-side phonetic guide always blocks the row; a source-side one only when the
			// source has to match.
			if (targetPhoneticWarning || (sourcePhoneticWarning && sourceMustMatch))
			{
				report.SkippedPhoneticGuide++;
				return false;
			}
			return true;
		}
		
		bool checkLocked(IDocumentAccessor document, int docRowIX, TranslationRowImpl inputRow,
			BilingualUpdateReport report, BilingualUpdateWarningRecorder warnRecorder)
		{
			if (document[docRowIX].Decoration.Locked)
			{
				report.SkippedSegmentLocked++;
				warnRecorder.AddWarning(3, SegmentCheckSeverities.Error, null, true, inputRow.Target.GetHashCode());
				return false;
			}
			return true;
		}

		bool checkIsReadonly(IDocumentAccessor document, int docRowIX, TranslationRowImpl inputRow,
			BilingualUpdateReport report, BilingualUpdateWarningRecorder warnRecorder)
		{
			// Read-only rows use the same counter and warning as locked rows, and are checked even
			// when MustNotBeLocked is not set. Unlike the other checks, true here means skip.
			if (document.IsReadonlyWithoutLocking(docRowIX))
			{
				report.SkippedSegmentLocked++;
				warnRecorder.AddWarning(3, SegmentCheckSeverities.Error, null, true, inputRow.Target.GetHashCode());
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Compares the current last-modified time with the one carried by the input row; any
		/// difference means the row changed since export and it is skipped.
		/// </summary>
		bool checkChangeTime(IDocumentAccessor document, int docRowIX, TranslationRowImpl inputRow,
			BilingualUpdateReport report)
		{
			// Did anyone touch the segment in the time since we opened it, and when we started importing?
			// (We don't lock it so the user may have touched it, or even another task of rentaZo's
			// with commands on tm entries has confirmed TM entries in the background)

			return document[docRowIX].Decoration.LastModified == inputRow.Decoration.LastModified;
		}
		#endregion

		#region Other Methods
		Segment copyInlineTags(Segment docSource, Segment docTarget, Segment inputTarget, BilingualUpdateWarningRecorder warnRecorder)
		{
			// Tag formatting is ok, so we can go ahead with this
			// We'll need to make a couple of conversions: itags have to become tags
			// (tags to become itags we'll handle below)

			// Trivial for itags created by the external plugin (tagnumber attribute is number based on tag content), but what if they are auto-added by rentaZo
			// when rentaZo finds a tag instead of itag in the external filter result? (then the tw:it element will have an empty or not-a-number tagnumber attribute)

			if (inputTarget.ITags == null || inputTarget.ITags.Length == 0) return inputTarget;

			List<CharIndex> positions = new List<CharIndex>();
			List<InlineTag> substs = new List<InlineTag>();

			for (CharIndex cpos = CharIndex.Zero; cpos < inputTarget.Text.Length; cpos++)
			{
				if (!inputTarget.Text[cpos].IsInlineTag) continue;
				InlineTag orig = inputTarget.GetInlineTagAtPos(cpos);
				// An mq:it with a single num attribute is 1-based into the document source tags:
				// num="2" takes docSource.ITags[1].
				if (orig.Name == "mq:it" && orig.AttrCount == 1 && orig.Attributes.First().Name == "num")
				{
					positions.Add(cpos); // We will be substituting everywhere it's applicable, so all positions are usable
					int inum;
					// A num that does not parse, is 0 or below, or exceeds the source tag count
					// still gets replaced, by a placeholder tag named "*n*", plus a serious
					// warning.
					if (int.TryParse(orig.Attributes.First().ValueString, out inum) && inum > 0 && inum <= docSource.ITags.Length)
					{
						substs.Add(docSource.ITags[inum - 1]);
					}
					else
					{
						// We cannot match the tag index at all, we just let whatever until is there be, but somebody has to tell the user
						InlineTag whatever = new InlineTag(orig.TagType, String.Format("*{0}*", inum));
						substs.Add(whatever);
						warnRecorder.AddWarning(2, SegmentCheckSeverities.Serious, null, true, docTarget.GetHashCode());
					}
				}
				else if (orig.Attributes.Any(a => (!a.IsSeparateRowTranslatable && a.ValueString != null && a.ValueString.StartsWith("@"))))
				{
					List<AttrValPair> newAttrs = new List<AttrValPair>();
					bool somethingGuids = false;
					foreach (var attr in orig.Attributes)
					{
						if (attr.ValueString == null || !attr.ValueString.StartsWith("@"))
						{
							newAttrs.Add(attr);
							continue;
						}
						Guid attrVal;
						try
						{
							attrVal = new Guid(attr.ValueString.Substring(1));
						}
						catch (FormatException)
						{
							newAttrs.Add(attr);
							continue;
						}
						catch (OverflowException)
						{
							newAttrs.Add(attr);
							continue;
						}
						newAttrs.Add(new AttrValPair(attr.Name, attrVal));
						somethingGuids = true;
					}

					// The tag is only rewritten when at least one attribute became a GUID;
					// otherwise it is left untouched.
					if (somethingGuids)
					{
						positions.Add(cpos);
						substs.Add(new InlineTag(orig.TagType, orig.Name, newAttrs.ToArray()));
					}
				}
			}

			if (positions.Count > 0)
			{
				// Now make the replacements
				return SegmentBuilder.ReplaceInlineTags(inputTarget, positions, substs);
			}

			return inputTarget;
		}

		Segment extractInlineTagsTwIt(Segment segment, out bool hasTagWarning)
		{
			// here we need some character-by-character checking and handling and then make a new segment from the result
			SegmentBuilder localbuilder = new SegmentBuilder();
			hasTagWarning = false;

			for (int pos = 0; pos < segment.FinalText.Length; pos++)
			{
				if (!segment.FinalView[pos].IsInlineTag)
				{
					localbuilder.AppendFormattedChar(segment.FinalView[pos], null);
				}
				else
				{
					InlineTag orig = segment.FinalView.GetInlineTagAtPos(pos);
					// Only tw:it tags whose first attribute is val are unpacked; other inline tags
					// are not added to the result and are dropped.
					if (orig.Name == "tw:it" && orig.Attributes.Any() && orig.Attributes.First().Name == "val")
					{
						if (orig.Attributes.Count() == 1 && orig.Attributes.First().ValueString == "<tw:it val=\"{MQ}\">")
						{
							//old itag encoding for Live Docs, we use a structural tag for this
							localbuilder.AppendStructuralTag(null);
							continue;
						}

						// This is the important part!! If it's not an MQ InlineTag, we don't care, except adding a warning, because the plugin must be
						// incorrectly prepared then

						SegmentXml parser = new SegmentXml();
						string encodedTag = orig.Attributes.First().ValueString;
						// Only these three entities are undone before parsing the encoded tag.
						encodedTag = encodedTag.Replace("&#10;", "\n").Replace("&#13;", "\r").Replace("&amp;", "&");
						InlineTag fin = parser.ResolveInline(encodedTag);

						if (fin != null)
						{
							// that is, if we get an InlineTag back, we take it, otherwise we check below whether it has any internal contents
							localbuilder.AppendInlineTag(fin);
							continue;
						}

						// This InlineTag is not the result of the above; we note and create a {?}.
						// The idea is that the source text description is retained adequately in antinuke
						// (and it will be replaced by the translator as the warning should be adequately visible any time the updated bilingual is opened in Word)
						localbuilder.AppendInlineTag(orig);
						hasTagWarning = true;

					}
				}
			}

			Segment output = localbuilder.ToSegment();
			return output;
		}

		#endregion
	}
}
