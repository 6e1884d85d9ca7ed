/*
 * Wraps one translation-memory entry for a query window and applies pending TMOperations to a
 * private copy of it. Each constructor obtains its own TMEntry, by converting an NGTM entry or
 * cloning a given one, and then runs apply. apply walks the operations in list order, skips those
 * whose scope excludes scopeIndex, and lets later operations see earlier changes. Modified records
 * whether any applicable operation changed, or marked for deletion, the entry. removeTags and
 * replaceSegment rebuild segments through SegmentBuilder.
 */
using System;
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;
using NGTM.Model.Extensions;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory;

namespace RentaZo.TranslationMemory
{
    public class TMEQueryWindowItem : IQueryWindowItem
    {
        int listPosition;

        public int ListPosition
        {
            get { return listPosition; }
        }

        /// <summary>
        /// Owned by this item; apply may replace it entirely through MODIFYENTRY.
        /// </summary>
        TMEntry entry;

        /// <summary>
        /// The entry is converted and flagged as a duplicate-cluster head when given. Operations
        /// are applied only in that case.
        /// </summary>
        public TMEQueryWindowItem(int scopeIndex, NGTM.Model.Entry NGTMEntry, bool dupClusterHead, List<TMOperation> operations)
        {
            if (NGTMEntry != null)
            {
                entry = NGTMEntry.ToRentaZoEntry();
                DupClusterHead = dupClusterHead;
                apply(scopeIndex, ref entry, operations);
                return;
            }

            // With no NGTM entry, the item holds an empty placeholder with Key -1. No operations
            // are applied, so Modified keeps its default of false.
            SegmentBuilder sb = new SegmentBuilder();
            entry = new TMEntry(sb.ToSegment(), sb.ToSegment(), false, false, Roles.Undefined, DateTime.MinValue, string.Empty,
                string.Empty, string.Empty, string.Empty, string.Empty);
            entry.CreatingUser = string.Empty;
            entry.CreationDate = DateTime.MinValue;
            entry.Document = string.Empty;
            entry.Key = -1;
            DupClusterHead = false;
        }

        public TMEQueryWindowItem(int scopeIndex, TMEntry rentaZoEntry, List<TMOperation> operations)
        {
            // Operations act on the clone, not on the instance the caller passed in.
            entry = rentaZoEntry.Clone();
            this.DupClusterHead = false;
            apply(scopeIndex, ref entry, operations);
        }

        public int Key
        {
            get { return entry.Key; }
        }

        public TMEntry Entry
        {
            get { return entry; }
        }

        public bool Modified
        {
            get;
            private set;
        }

        public bool DupClusterHead
        {
            get;
            private set;
        }

        /// <summary>
        /// Items of this type never report as flagged.
        /// </summary>
        public bool Flagged
        {
            get { return false; }
        }

        /// <summary>
        /// INPOSITION applies when scopeIndex is listed in PosIXs, and NOTINPOSITION when it is
        /// not. Any other scope type skips the operation.
        /// </summary>
        bool isApplicable(TMOperation operation, int scopeIndex)
        {
            switch (operation.ScopeType)
            {
                case TMOperation.ScopeTypes.INPOSITION:
                    return Enumerable.Contains(operation.PosIXs, scopeIndex);

                case TMOperation.ScopeTypes.NOTINPOSITION:
                    return !Enumerable.Contains(operation.PosIXs, scopeIndex);

                default:
                    return false;
            }
        }

        /// <summary>
        /// Moves one named property out of the metadata into an entry field. The property is
        /// removed so it is not also copied into Metadata later. A missing property leaves the
        /// field unchanged.
        /// </summary>
        void extractMeta(string name, TMEntryMetadata meta, ref string entryMeta)
        {
            TMCustomProperty property = meta[name];

            if (property != null)
            {
                entryMeta = property.ValueAsString();
                meta.Remove(name);
            }
        }

        /// <summary>
        /// Returns true and replaces the segment only when at least one marker was dropped.
        /// Otherwise the segment is left untouched.
        /// </summary>
        bool removeTags(ref Segment segment, TMOperation operation)
        {
            if (TMOperation.OpTypes.REMOVETAG != operation.opType)
            {
                return false;
            }

            bool removed = false;

            SegmentBuilder sb = new SegmentBuilder();

            for (CharIndex i = CharIndex.Zero; i < segment.FinalText.Length; i++)
            {
                FormattedChar fc = segment.FinalView[i.Value];

                if (fc.IsMarker)
                {
                    switch (operation.TagType)
                    {
                        // Every marker is skipped when all tags are to be removed.
                        case TMOperation.TagTypesToRemove.ALL:
                            removed = true;
                            continue;

                        case TMOperation.TagTypesToRemove.INLINE:
                            if (fc.IsInlineTag) { removed = true; continue; }
                            break;

                        case TMOperation.TagTypesToRemove.STRUCTURAL:
                            if (fc.IsStructuralTag) { removed = true; continue; }
                            break;

                        // Only inline tags whose Name equals TagToRemove are dropped; other inline
                        // tags fall through and are kept.
                        case TMOperation.TagTypesToRemove.SPECIFICINLINE:
                            if (fc.IsInlineTag)
                            {
                                InlineTag tag = segment.GetInlineTagAtPos(i);
                                if (tag.Name == operation.TagToRemove)
                                {
                                    removed = true;
                                    continue;
                                }
                            }
                            break;
                    }

                    if (fc.IsInlineTag)
                    {
                        sb.AppendInlineTag(segment.GetInlineTagAtPos(i));
                        continue;
                    }

                    if (fc.IsStructuralTag)
                    {
                        // Kept structural tags are re-appended with null.
                        sb.AppendStructuralTag(null);
                        continue;
                    }

                    // Markers that are neither inline nor structural are not copied. Because
                    // removed stays false for them, they are lost only when another removal
                    // triggers the rebuild.
                    continue;
                }

                sb.AppendFormattedChar(fc, null);
            }

            if (removed)
            {
                segment = sb.ToSegment();
            }

            return removed;
        }

        /// <summary>
        /// Replaces matches from last to first, so earlier match positions stay valid. For example,
        /// with matches at 2 and 10 and "ab" replaced by "xyz", handling 10 first keeps 2 correct,
        /// whereas going forward would shift the second match to 11.
        /// </summary>
        Segment replaceSegment(Segment original, TMOperation operation, SearchSettings settings)
        {
            Segment segment = original;

            int[] foundPositions = segment.Find(operation.WhatToReplace, settings.CaseSensitive, settings.OnlyWholeWords, false);
            bool succeeded;
            Segment s;

            for (int i = foundPositions.Length - 1; i >= 0; i--)
            {
                SegmentBuilder.TryReplaceSubstring(segment, operation.Replacement,
                    foundPositions[i], operation.WhatToReplace.Length, settings.CaseSensitive, false,
                    out succeeded, out s);
                // Modified is set and s is used only when TryReplaceSubstring reports success.
                if (succeeded)
                {
                    Modified = true;
                    segment = s;
                }
            }

            return segment;
        }

        void apply(int scopeIndex, ref TMEntry entry, List<TMOperation> operations)
        {
            // Reset per call, so the flag reflects only this batch of operations.
            Modified = false;

            foreach (TMOperation operation in operations)
            {
                if (!isApplicable(operation, scopeIndex)) continue;

                switch (operation.opType)
                {
                    case TMOperation.OpTypes.MODIFYENTRY:
                        entry = operation.Entry.Clone();
                        this.Modified = true;
                        break;

                    // Deletion changes nothing in the entry; it is recorded only through Modified.
                    case TMOperation.OpTypes.DELETE:
                        Modified = true;
                        break;

                    case TMOperation.OpTypes.MODIFYMETA:
                        {
                            Modified = true;
                            // The clone lets extractMeta remove the four mapped properties without
                            // altering the operation's own metadata.
                            TMEntryMetadata meta = operation.MetaData.Clone();

                            extractMeta("mq-subject", meta, ref entry.Subject);
                            extractMeta("mq-client", meta, ref entry.ClientID);
                            extractMeta("mq-domain", meta, ref entry.Domain);
                            extractMeta("mq-project", meta, ref entry.ProjectID);

                            entry.Metadata.SetFrom(meta);
                        }
                        break;

                    case TMOperation.OpTypes.REMOVETAG:
                        {
                            // Source and target are processed independently, and each is written
                            // back only if its own tags changed.
                            Segment s = entry.SourceSegment;

                            if (removeTags(ref s, operation))
                            {
                                Modified = true;
                                entry.SourceSegment = s;
                            }

                            s = entry.TargetSegment;

                            if (removeTags(ref s, operation))
                            {
                                Modified = true;
                                entry.TargetSegment = s;
                            }
                        }
                        break;

                    case TMOperation.OpTypes.REPLACE:
                        SearchSettings settings;

                        // Without stored settings, a default SearchSettings is used for case
                        // sensitivity and whole-word matching.
                        if (operation.SearchSettings.HasValue)
                        {
                            settings = (SearchSettings)operation.SearchSettings;
                        }
                        else
                        {
                            settings = new SearchSettings();
                        }

                        // WhereToReplace is a flag set, so one operation may rewrite both source
                        // and target.
                        if (operation.WhereToReplace.HasFlag(SearchSideTM.SOURCE))
                        {
                            entry.SourceSegment = replaceSegment(entry.SourceSegment, operation, settings);
                        }

                        if (operation.WhereToReplace.HasFlag(SearchSideTM.TARGET))
                        {
                            entry.TargetSegment = replaceSegment(entry.TargetSegment, operation, settings);
                        }
                        break;
                }
            }
        }
    }
}
