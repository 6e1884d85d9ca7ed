/*
 * Chops the rows of a row-status bilingual import into pieces small enough to export. Each row
 * first has every inline tag that is longer than the length limit swapped for an mq:oversized
 * placeholder, and the original tag is kept by GUID in a SkippedElementContainer. Rows whose
 * source or target still exceeds the length or tag-count limit are unlocked, split through
 * SplitSegmentHelper and have their first and last structural labels recorded. After the loop, the
 * placeholder tag is added to the task's tag definition, the skipped tags and split positions are
 * written to the storage folder, and structural labels are checked for gaps. Only after all of
 * that is the task's row list replaced.
 */
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;

namespace RentaZo.DocConverterFramework
{
    //
    // To be able to export correctly, segments that are longer than the given limit, or that
    // contain more inline tags than allowed, need to be chopped up.
    //
    public static class LongSegmentHandler
    {
        /// <summary>
        /// Does nothing for other bilingual formats. It throws when a label-less row, or a row
        /// carrying a QA warning with a text range, would need splitting.
        /// </summary>
        public static void ChopUpLongSegments(ImportTask importTask, IProgressContext progressListener, int maxSegmentLength, int maxNumberOfItags)
        {
            if (importTask.ImportOptions.BilingualFormat != ImportOptions.BilingualFormats.Import_RowStatus)
            {
                return;
            }

            var rows = new List<ImportResultRow>();
            bool warnSplittingShortSegments = false;
            bool warnUnlockedLockedSegments = false;
            SkippedElementContainer skippedElements = new SkippedElementContainer();
            var forceSplitPositions = new Dictionary<int, int>();

            for (int i = 0; i < importTask.Content.Rows.Count; i++)
            {
                // Cancelling leaves importTask untouched, because the rebuilt rows sit in a local
                // list that is dropped and no tag definition or file has been written yet.
                if (progressListener != null && progressListener.IsCancelled)
                {
                    return;
                }
                ImportResultRow row = importTask.Content.Rows[i];
                // Runs for every row, split or not, so oversized tags are replaced before the
                // limits are measured. The new row shares its decoration object with the input
                // row.
                row = replaceLongInlineTags(row, skippedElements, maxSegmentLength);
                if (SegmentLengthIsOverTheLimit(row.TranslationRow.Source, maxSegmentLength, maxNumberOfItags)
                    || SegmentLengthIsOverTheLimit(row.TranslationRow.Target, maxSegmentLength, maxNumberOfItags))
                {
                    // A negative first label means the row has no structural tag range, which the
                    // exception message ties to translatable attribute values.
                    if (row.TranslationRow.Meta.FirstStructuralTagLabel < 0)
                    {
                        throw new Exception("Value of translatable attributes should not be so long that they need to be split. RentaZo does not allow splitting of translatable attributes.");
                    }

                    // The row gets its own copy of the decoration, which the unlocking and splitting
                    // below change, so the caller's row keeps its lock state and reasons.
                    row.TranslationRow = new TranslationRowImpl(row.TranslationRow.Source, row.TranslationRow.Target, row.TranslationRow.Meta, row.TranslationRow.__Decoration.CloneThroughByteBuffer());

                    // The lock is taken off only while splitting: each piece gets wasRowLocked
                    // back through the copy helper below.
                    bool wasRowLocked = row.TranslationRow.Decoration.Locked;
                    if (wasRowLocked)
                    {
                        row.TranslationRow.__Decoration.Locked = false;
                        // The flag makes this warning appear at most once per call, however many
                        // locked rows are split.
                        if (!warnUnlockedLockedSegments)
                        {
                            progressListener?.LogWarningLocalized(ExceptionMessageSources.ImportWorker, "ImportWorker.TranslationRowUnlocked");
                            warnUnlockedLockedSegments = true;
                        }
                    }

                    // The reasons are copied to a separate list because the loop removes entries
                    // from the decoration. Short-segment reasons are taken off before splitting
                    // and added back to every piece afterwards.
                    var nsjReasons = new List<NoSplitJoinReason>(row.TranslationRow.Decoration.NoSplitJoinReasons);

                    foreach (NoSplitJoinReason nsj in nsjReasons)
                    {
                        if (nsj.Type == NoSplitJoinReason.Kind.ShortSegment)
                        {
                            row.TranslationRow.__Decoration.RemoveNoSplitJoinReason(nsj);
                        }
                    }

                    bool furtherSegmentationAllowed = row.FurtherSegmentationAllowed;

                    // Keyed by the first label, so a row spanning labels 4 to 9 is stored as 4 →
                    // 9. A later row with the same first label overwrites the entry.
                    forceSplitPositions[row.TranslationRow.Meta.FirstStructuralTagLabel] = row.TranslationRow.Meta.LastStructuralTagLabel;
                    List<ImportResultRow> splitRows = SplitSegmentHelper.SplitLongRow(row, maxSegmentLength, maxNumberOfItags);
                    if (row.TranslationRow.Meta.LastStructuralTagLabel == -1)
                    {
                        throw new Exception("This should not happen.");
                    }

                    // Warns once, and only when a split really produced more than one piece.
                    if (splitRows.Count > 1 && !warnSplittingShortSegments)
                    {
                        progressListener?.LogWarningLocalized(ExceptionMessageSources.ImportWorker, "ImportWorker.LongSegmentWarning");
                        warnSplittingShortSegments = true;
                    }

                    for (int j = 0; j < splitRows.Count; j++)
                    {
                        // Restores the lock state, creation data, embedded matches and the unsplit
                        // row's warnings on each piece.
                        copySplitPersistentDataFromOriginalImportResultRowToANewImportResultRow(row, splitRows[j], furtherSegmentationAllowed, wasRowLocked);

                        // Every piece receives all of the unsplit row's warnings, so a warning
                        // tied to a text range would be measured against the wrong piece's text.
                        foreach (SegmentCheckInfo warning in splitRows[j].TranslationRow.Decoration.Warnings)
                        {
                            // At this state, only warnings with an explicitly specified empty range is allowed.
                            if (warning.StartPosition != -1 || warning.Length != 0)
                            {
                                throw new Exception("Cannot split oversized segment if there are QA warningns that applies to a specific text range inside of the segment.");
                            }
                        }

                        foreach (NoSplitJoinReason nsj in nsjReasons)
                        {
                            if (nsj.Type == NoSplitJoinReason.Kind.ShortSegment)
                            {
                                splitRows[j].TranslationRow.__Decoration.AddNoSplitJoinReason(nsj);
                            }
                        }
                    }
                    rows.AddRange(splitRows);
                }
                else
                {
                    rows.Add(row);
                }
            }

            // Only runs when at least one tag was replaced during this call.
            if (skippedElements.ReplacedInlineTags.Count > 0)
            {
                var td = new List<TagDefinitionElement>(importTask.TagDefinition.TagList);
                td.Add(
                    new TagDefinitionElement(
                    "mq:oversized",
                    TagDefinitionElement.RequiredType.None,
                    new List<TagDefinitionAttribute>()
                    {
                        new TagDefinitionAttribute("name", false, true, false, true),
                        new TagDefinitionAttribute("guid", false, true, false, true),
                    }
                    )
                );
                // Rebuilt with every other setting carried over, so the only change is the
                // appended mq:oversized definition with its name and guid attributes.
                importTask.TagDefinition = new TagDefinition(
                    td,
                    importTask.TagDefinition.SupportsBasicFormatting,
                    importTask.TagDefinition.SupportsSuperSubScript,
                    importTask.TagDefinition.SupportsXmlCommands,
                    importTask.TagDefinition.ShowITagsInPreview,
                    importTask.TagDefinition.AlignHighLightToTheTop,
                    importTask.TagDefinition.OutputEncodingName,
                    importTask.TagDefinition.OutputEncodingId,
                    importTask.TagDefinition.RawHTMLMode,
                    importTask.TagDefinition.HandleAttributeNamesCaseInsensitive,
                    importTask.TagDefinition.entityList
                );
                string skippedElementsFilename = "SkippedElements.dat";
                // Keeps each replaced tag under the GUID written into its placeholder, which lets
                // a placeholder be matched back to its original.
                skippedElements.Save(importTask.StorageFolder, skippedElementsFilename);
            }

            if (forceSplitPositions.Count > 0)
            {
                // Newtonsoft writes integer dictionary keys as strings, so the file looks like
                // {"4": 9}.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(forceSplitPositions, Newtonsoft.Json.Formatting.Indented);
                importTask.FileSystem.File.WriteAllText(
                    System.IO.Path.Combine(importTask.StorageFolder, ForceSplitPositionsFileName),
                    json
                );
            }

            // Walks every label of every labelled row in order. A label may repeat the previous
            // one or exceed it by one. For example, ranges 3–5 then 5–7 pass, but 3–5 then 7–8
            // throw, because 7 is neither 5 nor 6.
            int lastLabel = -1;
            foreach (ImportResultRow resultRow in rows)
            {
                if (resultRow.TranslationRow.Meta.FirstStructuralTagLabel != -1)
                {
                    for (int label = resultRow.TranslationRow.Meta.FirstStructuralTagLabel; label <= resultRow.TranslationRow.Meta.LastStructuralTagLabel; label++)
                    {
                        if (lastLabel != -1 && lastLabel != label && lastLabel + 1 != label)
                        {
                            throw new ApplicationException("Incorrect structural labels.");
                        }
                        lastLabel = label;
                    }
                }
            }

            // The list is cleared and refilled in place rather than swapped for a new one.
            importTask.Content.Rows.Clear();
            importTask.Content.Rows.AddRange(rows);
        }

        public const string ForceSplitPositionsFileName = "ForceSplitPositions.json";

        /// <summary>
        /// The lock flag comes from the locked argument rather than from the original row. All
        /// writes go through the new row's decoration, which can be the same object as the
        /// original's.
        /// </summary>
        private static void copySplitPersistentDataFromOriginalImportResultRowToANewImportResultRow(ImportResultRow originalImportResultRow, ImportResultRow newImportResultRow, bool furtherSegmentationAllowed, bool locked)
        {
            newImportResultRow.EmbeddedSegmentMatches = originalImportResultRow.EmbeddedSegmentMatches;
            newImportResultRow.FurtherSegmentationAllowed = originalImportResultRow.FurtherSegmentationAllowed;
            newImportResultRow.CreatedBy = originalImportResultRow.CreatedBy;
            newImportResultRow.CreatedTime = originalImportResultRow.CreatedTime;
            newImportResultRow.TranslationRow.__Decoration.Locked = locked;
            newImportResultRow.TranslationRow.__Decoration.SetWarnings(originalImportResultRow.TranslationRow.Decoration.Warnings);
        }

        private static TranslationRowImpl createNewTranslationRow(TranslationRowImpl translationRow, SkippedElementContainer skippedElements, int maxSegmentLength)
        {
            // A segment without inline tags is reused as it is. Meta and decoration are passed on
            // as the same objects, not copies.
            Segment source = translationRow.Source.ITags.Length == 0 ? translationRow.Source : replaceLongInlineTags(translationRow.Source, skippedElements, maxSegmentLength);
            Segment target = translationRow.Target.ITags.Length == 0 ? translationRow.Target : replaceLongInlineTags(translationRow.Target, skippedElements, maxSegmentLength);
            return new TranslationRowImpl(source, target, translationRow.Meta, translationRow.__Decoration);
        }

        private static ImportResultRow replaceLongInlineTags(ImportResultRow row, SkippedElementContainer skippedElements, int maxSegmentLength)
        {
            TranslationRowImpl newTranslationRow = createNewTranslationRow(row.TranslationRow, skippedElements, maxSegmentLength);
            ImportResultRow result = new ImportResultRow(newTranslationRow);
            copySplitPersistentDataFromOriginalImportResultRowToANewImportResultRow(row, result, row.FurtherSegmentationAllowed, row.TranslationRow.Decoration.Locked);
            return result;
        }

        /// <summary>
        /// Rebuilds the segment one position at a time, keeping text and tags in order. For
        /// example, with a limit of 100, an "a" tag whose href value is 120 characters measures 1 +
        /// 4 + 120 = 125 and is replaced.
        /// </summary>
        private static Segment replaceLongInlineTags(Segment segment, SkippedElementContainer skippedElements, int maxSegmentLength)
        {
            if (segment.ITags.Length == 0)
            {
                return segment;
            }

            var builder = new SegmentBuilder();
            // Holds one change-tracking entry per character position, indexed by i.Value, so
            // tracked changes survive the rebuild.
            SegmentBuilder.ChangeTrackInfo[] changeTrackInfoArray = SegmentBuilder.CreateTrackInfoArrayForSegment(segment, CharIndex.Zero, segment.Length);

            for (CharIndex i = CharIndex.Zero; i.Value < segment.Text.Length; i++)
            {
                var changeTrackInfo = changeTrackInfoArray[i.Value];
                if (segment.Text[i].IsInlineTag)
                {
                    InlineTag tag = segment.GetInlineTagAtPos(i);
                    int tagLength = GetTagLengthWithAttributes(tag);
                    if (tagLength > maxSegmentLength)
                    {
                        // Each replaced tag gets a new GUID, so two identical oversized tags still
                        // get distinct placeholders.
                        Guid guid = Guid.NewGuid();


                        // Keeps the original tag type. The name attribute is cut to at most 50
                        // characters, so the placeholder stays short whatever the original's size.
                        InlineTag replacedInlineTag = new InlineTag(
                            tag.TagType,
                            "mq:oversized",
                            new AttrValPair[] {
                                new AttrValPair("name", tag.Name.Substring(0, Math.Min(50, tag.Name.Length)), false), // limiting name sizes to 50
                                new AttrValPair("guid", guid.ToString(), false),
                            }
                        );
                        skippedElements.AddReplacedInlineTag(guid, tag);
                        builder.AppendInlineTag(replacedInlineTag, segment.Text[i].Flags, changeTrackInfo);
                    }
                    else
                    {
                        builder.AppendInlineTag(tag, segment.Text[i].Flags, changeTrackInfo);
                    }
                }
                else
                {
                    builder.AppendFormattedChar(segment.Text[i], changeTrackInfo);
                }
            }
            return builder.ToSegment();
        }

        public static bool SegmentLengthIsOverTheLimit(Segment segment, int maxSegmentLength, int maxNumberOfItags)
        {
            // Empty segments never count as over the limit, even when both limits are zero.
            if (segment.IsEmpty)
            {
                return false;
            }
            // The tag count is checked on its own: with a maximum of 10, a segment with 11 tags is
            // over the limit whatever its length.
            if (segment.ITags.Length > maxNumberOfItags)
            {
                return true;
            }
            if (GetSegmentLengthWithITagsAndAttributes(segment) > maxSegmentLength)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shifts both structural labels by labelOffset; with offset 3, labels 2–4 become 5–7. The
        /// decoration object is shared with the input row.
        /// </summary>
        private static ImportResultRow getRowWithModifiedLabels(ImportResultRow row, int labelOffset)
        {
            if (row.TranslationRow.Meta.FirstStructuralTagLabel == -1)
            {
                return row;
            }
            return new ImportResultRow(
                new TranslationRowImpl(
                    row.TranslationRow.Source,
                    row.TranslationRow.Target,
                    new RowMeta(
                        row.TranslationRow.Meta.RowID,
                        row.TranslationRow.Meta.ContextId,
                        row.TranslationRow.Meta.StructuralPosition,
                        row.TranslationRow.Meta.StartingWhitespaces,
                        row.TranslationRow.Meta.EndingWhitespaces,
                        row.TranslationRow.Meta.FirstStructuralTagLabel + labelOffset,
                        row.TranslationRow.Meta.LastStructuralTagLabel + labelOffset
                    ),
                    row.TranslationRow.__Decoration
                )
            );
        }

        public static int GetSegmentLengthWithITagsAndAttributes(Segment segment)
        {
            // Change-tracked plain text plus every tag's weighed length. For example, "Hello" with
            // one attribute-less b tag gives 5 + 1 = 6.
            return segment.ChangeTrackedPlainText().Length + segment.ITags.Sum(t => GetTagLengthWithAttributes(t));
        }

        public static int GetTagLengthWithAttributes(InlineTag t)
        {
            // Attributes that are translated as separate rows, or that have null values, are left
            // out. For example, img with src="a.png" gives 3 + 3 + 5 = 11.
            return t.Name.Length + t.Attributes.Where(a => !a.IsSeparateRowTranslatable && a.ValueString != null).Sum(a => a.Name.Length + a.ValueString.Length);
        }
    }
}
