/*
 * Prepares translation rows for export as an unfinished document. Each row is recorded as
 * untranslated and/or unconfirmed by its index, and depending on the options its target is
 * replaced by the source. Other rows go through a tag check that compares required inline tags
 * between source and target and either reverts the target or rebuilds it. A dictionary of required
 * tags left open carries over from row to row, so rows must be handled in document order, and only
 * tag-checked rows update it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Export;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Converts rows based on <paramref name="unfinishedDocumentOptions"/> to export them into unfinished documents
    /// </summary>
    internal static class UnfinishedDocumentHelper
    {
        /// <summary>
        /// Correct rows of an export collection to export unfinished document
        /// </summary>
        /// <param name="untranslatedRows">Collection of untranslated row numbers of document</param>
        /// <param name="unconfirmedRows">Collection of unconfirmed row numbers of document</param>
        public static void CorrectRows(
            List<TranslationRowImpl> exportBaseCollection,
            ExportUnfinishedDocumentOptions unfinishedDocumentOptions,
            TagDefinition tagDefinition, out List<int> untranslatedRows, out List<int> unconfirmedRows
        )
        {
            if (unfinishedDocumentOptions == null)
            {
                throw new ArgumentNullException(nameof(unfinishedDocumentOptions));
            }

            untranslatedRows = new List<int>();
            unconfirmedRows = new List<int>();

            // Maps a tag name to the number of required tags of that name opened in earlier rows
            // and not yet closed.
            var fixedOpenTagsInPreviousRows = new Dictionary<string, int>();

            // The rows are copied before the list is cleared, because the same list is refilled
            // with the corrected rows in the original order.
            var rowsForProcess = new List<TranslationRowImpl>(exportBaseCollection);

            exportBaseCollection.Clear();

            int rowNumber = 0;
            foreach (var origRow in rowsForProcess)
            {
                TranslationRowImpl newRow = origRow;
                bool isRowBeenProcessed = false;

                // A row whose state is NotStarted also fails the confirmed-state test below, so it
                // appears in both lists.
                if (IsUntranslatedRow(origRow))
                {
                    untranslatedRows.Add(rowNumber);
                    if (!isRowBeenProcessed && unfinishedDocumentOptions.CopySourceToEmptyTarget)
                    {
                        newRow = new TranslationRowImpl(
                            origRow.Source,
                            origRow.Source,
                            origRow.Meta,
                            origRow.__Decoration
                        );
                        isRowBeenProcessed = true;
                    }
                }

                if (IsUnconfirmedRow(origRow))
                {
                    unconfirmedRows.Add(rowNumber);
                    if (!isRowBeenProcessed && unfinishedDocumentOptions.CopySourceToUnconfirmedRows)
                    {
                        newRow = new TranslationRowImpl(
                            origRow.Source,
                            origRow.Source,
                            origRow.Meta,
                            origRow.__Decoration
                        );
                        isRowBeenProcessed = true;
                    }
                }

                // Rows replaced by their source skip the tag check, so their tags never change the
                // open-tag counts.
                if (!isRowBeenProcessed)
                {
                    newRow = CheckAndFixTagErrors(origRow, tagDefinition, unfinishedDocumentOptions, fixedOpenTagsInPreviousRows);
                    // The counts are updated from the corrected target, so the next row sees the
                    // tags that are actually exported.
                    CalculateUnclosedTagCount(newRow.Target, tagDefinition, fixedOpenTagsInPreviousRows);
                    isRowBeenProcessed = true;
                }

                exportBaseCollection.Add(newRow);
                rowNumber++;
            }
        }

        private static bool IsUntranslatedRow(TranslationRowImpl row)
        {
            return row.Decoration.TranslationState == TranslationStates.NotStarted || row.Target.IsEmpty;
        }

        private static bool IsUnconfirmedRow(TranslationRowImpl row)
        {
            return row.Decoration.TranslationState != TranslationStates.ManuallyConfirmed
                   && row.Decoration.TranslationState != TranslationStates.Reviewer1Confirmed
                   && row.Decoration.TranslationState != TranslationStates.Proofread;
        }

        /// <summary>
        /// Counts only tags that are in the definition and are either Required or have a separately
        /// translatable attribute. Opening tags add one, closing tags subtract one but never go
        /// below zero, and standalone tags are ignored. For example, two &lt;b&gt; openings and one
        /// closing leave b at 1.
        /// </summary>
        private static void CalculateUnclosedTagCount(SegmentFinalView segment, TagDefinition tagDefinition,
            Dictionary<string, int> openTagsInPreviousRows)
        {
            for (int i = 0; i < segment.Length; i++)
            {
                if (!segment[i].IsInlineTag)
                {
                    continue;
                }

                var tag = segment.GetInlineTagAtPos(i);
                var tagDefinitionElement = tagDefinition.GetTag(tag.Name);
                if (tagDefinitionElement == null
                    || (tagDefinitionElement.TagRequired != TagDefinitionElement.RequiredType.Required
                        && !tag.Attributes.Any(a => a.IsSeparateRowTranslatable)))
                {
                    continue;
                }

                switch (tag.TagType)
                {
                    case InlineTagTypes.Opening:
                        if (openTagsInPreviousRows.ContainsKey(tag.Name))
                        {
                            openTagsInPreviousRows[tag.Name]++;
                        }
                        else
                        {
                            openTagsInPreviousRows.Add(tag.Name, 1);
                        }

                        break;

                    case InlineTagTypes.Closing:
                        if (openTagsInPreviousRows.ContainsKey(tag.Name)
                            && openTagsInPreviousRows[tag.Name] > 0)
                        {
                            openTagsInPreviousRows[tag.Name]--;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Required tags are grouped by Ddt in source and target. Groups found only in the source,
        /// with their closing partners, are missing from the target, and groups found only in the
        /// target are extra. The row is kept as it is only if nothing is missing or extra, every
        /// tag name is known to the definition, and both sides have the same number of structural
        /// tags.
        /// </summary>
        private static TranslationRowImpl CheckAndFixTagErrors(TranslationRowImpl origRow, TagDefinition tagDefinition,
            ExportUnfinishedDocumentOptions unfinishedDocumentOptions, Dictionary<string, int> openTagsInPreviousRows)
        {
            var requiredTagsInSource =
                GetRequiredTags(origRow.Source, tagDefinition, openTagsInPreviousRows);
            var requiredTagsInTarget =
                GetRequiredTags(origRow.Target, tagDefinition, openTagsInPreviousRows);

            var extraRequiredTags = requiredTagsInSource
                .Where(tag => !requiredTagsInTarget.ContainsKey(tag.Key))
                .ToDictionary(tag => tag.Key, tag => tag.Value);
            var requireMissingTagsDictionary = CollectPairForRequiredTag(origRow.Source, extraRequiredTags);

            var extraRequiredTagsInTarget = requiredTagsInTarget
                .Where(tag => !requiredTagsInSource.ContainsKey(tag.Key))
                .ToDictionary(tag => tag.Key, tag => tag.Value);
            var extraTargetTags =
                CollectPairForRequiredTag(origRow.Target, extraRequiredTagsInTarget);

            bool hasUnknownTags =
                origRow.Source.ITags.Any(x => tagDefinition.GetTag(x.Name) is null) ||
                origRow.Target.ITags.Any(x => tagDefinition.GetTag(x.Name) is null);

            if (requireMissingTagsDictionary.Count == 0 && extraTargetTags.Count == 0 &&
                !hasUnknownTags && origRow.Source.FinalView.NumberOfStructuralTags -
                origRow.Target.FinalView.NumberOfStructuralTags == 0)
            {
                return origRow;
            }

            // With this option any mismatch replaces the target with the source instead of
            // patching it.
            if (unfinishedDocumentOptions.RevertFaultyTargetsToSource)
            {
                return new TranslationRowImpl(
                    origRow.Source,
                    origRow.Source,
                    origRow.Meta,
                    origRow.__Decoration
                );
            }

            var newTarget = FixTagErrors(origRow, tagDefinition, requireMissingTagsDictionary,
                extraTargetTags);

            return new TranslationRowImpl(
                origRow.Source,
                newTarget,
                origRow.Meta,
                origRow.__Decoration
            );
        }

        /// <summary>
        /// Works on a copy of the shared counts, so source and target are both judged against the
        /// same state from earlier rows and the shared dictionary is not changed. A tag that is not
        /// required is still collected while a tag of its name is open from an earlier row, which
        /// lets a closing tag for an earlier opening count as required. Each entry keeps the tag,
        /// its position and that position's flags.
        /// </summary>
        private static Dictionary<string, List<InlineTagInfoInRow>> GetRequiredTags(
            SegmentFinalView segment,
            TagDefinition tagDefinition,
            Dictionary<string, int> openTagsInPreviousRowsDictionary)
        {
            var requiredTags = new Dictionary<string, List<InlineTagInfoInRow>>();
            var openTagsInPreviousRows =
                new Dictionary<string, int>(openTagsInPreviousRowsDictionary);

            for (int i = 0; i < segment.Length; i++)
            {
                if (!segment[i].IsInlineTag)
                {
                    continue;
                }

                var tag = segment.GetInlineTagAtPos(i);
                var tagDefinitionElement = tagDefinition.GetTag(tag.Name);
                if (tagDefinitionElement == null)
                {
                    continue;
                }

                bool isRequiredTag = tagDefinitionElement.TagRequired == TagDefinitionElement.RequiredType.Required
                                     || tag.Attributes.Any(a => a.IsSeparateRowTranslatable);

                if (!isRequiredTag
                    && (!openTagsInPreviousRows.ContainsKey(tag.Name) || openTagsInPreviousRows[tag.Name] <= 0))
                {
                    continue;
                }

                // Each closing tag used against an earlier opening uses up one open count, so
                // later tags of that name stop qualifying once the count reaches zero.
                if (tag.TagType == InlineTagTypes.Closing
                    && openTagsInPreviousRows.ContainsKey(tag.Name)
                    && openTagsInPreviousRows[tag.Name] > 0)
                {
                    openTagsInPreviousRows[tag.Name]--;
                }

                if (requiredTags.ContainsKey(tag.Ddt))
                {
                    requiredTags[tag.Ddt].Add(new InlineTagInfoInRow(tag, i, segment.Text[i].Flags));
                }
                else
                {
                    requiredTags.Add(tag.Ddt,
                        new List<InlineTagInfoInRow>() { new InlineTagInfoInRow(tag, i, segment.Text[i].Flags) });
                }
            }

            return requiredTags;
        }

        /// <summary>
        /// Returns the flagged tags keyed by their position in the segment. When a flagged tag is
        /// an opening tag, the next closing tag of the same name is collected too, even if its own
        /// Ddt is not flagged. For "&lt;b&gt;x&lt;/b&gt;" with only the opening flagged, positions
        /// 0 and 2 are both returned.
        /// </summary>
        private static Dictionary<int, InlineTagInfoInRow> CollectPairForRequiredTag(SegmentFinalView segment,
            Dictionary<string, List<InlineTagInfoInRow>> extraRequiredTags)
        {
            var requireMissingTagsDictionary = new Dictionary<int, InlineTagInfoInRow>();
            string openTagOfPairSearched = "";

            for (int i = 0; i < segment.Length; i++)
            {
                if (!segment[i].IsInlineTag)
                {
                    continue;
                }

                var tag = segment.GetInlineTagAtPos(i);
                if (extraRequiredTags.ContainsKey(tag.Ddt))
                {
                    openTagOfPairSearched = tag.TagType == InlineTagTypes.Opening ? tag.Name : "";
                    requireMissingTagsDictionary.Add(i,
                        new InlineTagInfoInRow(tag, i, segment.Text[i].Flags));
                }
                else if (tag.TagType == InlineTagTypes.Closing
                         && tag.Name == openTagOfPairSearched)
                {
                    requireMissingTagsDictionary.Add(i,
                        new InlineTagInfoInRow(tag, i, segment.Text[i].Flags));
                    // Reset once the pair is found, so later closing tags of that name are not
                    // picked up.
                    openTagOfPairSearched = "";
                }
            }

            return requireMissingTagsDictionary;
        }

        /// <summary>
        /// Copies the target character by character with its change-tracking info. Inline tags
        /// unknown to the definition are dropped, and so are tags listed as extra in the target.
        /// The missing source tags are then appended at the end without change tracking, in the
        /// order the dictionary yields them.
        /// </summary>
        private static Segment FixTagErrors(TranslationRowImpl origRow, TagDefinition tagDefinition,
            Dictionary<int, InlineTagInfoInRow> requiredMissingTags,
            Dictionary<int, InlineTagInfoInRow> collectExtraTargetTags)
        {
            var segmentBuilder = new SegmentBuilder();
            var changeTrackInfoArray = SegmentBuilder.CreateTrackInfoArrayForSegment(
                origRow.Target, CharIndex.Zero, origRow.Target.Length);

            for (var i = CharIndex.Zero; i.Value < origRow.Target.Text.Length; i++)
            {
                var formattedChar = origRow.Target.Text[i];
                var changeTrackInfo =
                    changeTrackInfoArray[i.Value];
                if (formattedChar.IsStructuralTag)
                {
                    segmentBuilder.AppendStructuralTag(formattedChar.Flags, changeTrackInfo);
                }
                else if (formattedChar.IsInlineTag)
                {
                    var inlineTag = origRow.Target.GetInlineTagAtPos(i);
                    if (tagDefinition.GetTag(inlineTag.Name) == null)
                    {
                        continue;
                    }

                    InlineTagInfoInRow tagToAddAfter = null;
                    // The extra-tag keys are final-view positions, while i walks the
                    // change-tracked text, so the index is converted before the lookup.
                    collectExtraTargetTags.TryGetValue(origRow.Target.ChangeTrackedPos2FinalPos(i),
                        out tagToAddAfter);
                    if (tagToAddAfter == null)
                    {
                        segmentBuilder.AppendInlineTag(inlineTag, formattedChar.Flags, changeTrackInfo);
                    }
                }
                else
                {
                    segmentBuilder.AppendFormattedChar(formattedChar, changeTrackInfo);
                }
            }

            foreach (var missingTag in requiredMissingTags.Select(mt => mt.Value))
            {
                segmentBuilder.AppendInlineTag(missingTag.InlineTag, missingTag.Flags, null);
            }

            var newSegment = segmentBuilder.ToSegment();
            // The expected count is the difference between the row's last and first structural tag
            // labels, so labels 3 and 7 give 4.
            int orignumbersOfTags = origRow.Meta.LastStructuralTagLabel - origRow.Meta.FirstStructuralTagLabel;
            // Rows for translatable attributes keep whatever structural tag count the rebuild
            // produced.
            if (newSegment.FinalView.NumberOfStructuralTags != orignumbersOfTags && !origRow.IsTranlatableAttributeRow)
            {
                newSegment = newSegment.AdjustNumberOfFinalStructuralTags(orignumbersOfTags);
            }

            return newSegment;
        }
    }
}
