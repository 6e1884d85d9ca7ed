/*
 * Tracks and rewrites move revisions during DOCX export. The two descriptor classes record, per
 * move id, which segment part holds a move destination or source and which export circumstance
 * applies to its tags. A later match found in the source can replace an earlier one that wasn't.
 * The list-processing helper takes a translation unit's objects in document order and builds a
 * replacement list: it drops rejected move-destination content, collects exported content for
 * DOCXMoveTrackChangesHelper, and expands exported move sources around the content that helper
 * returns. Ordinary tracked changes are closed before a move-destination tag and reopened after
 * its close, so they don't straddle it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using static RentaZo.DocConverters.DOCX.DOCXMoveTrackChangesHelper;

namespace RentaZo.DocConverters.DOCX{
    public class DOCXMoveTrackChangeExportMoveToDescriptor
    {
        public readonly string Id;
        public int SegmentPartId;
        private bool foundInSource;
        private ExportCircumstances openTagExportCircumStances;
        private ExportCircumstances closeTagExportCircumStances;

        /// <summary>
        /// The close-tag circumstance stays Missing until UpdateCloseTagAction records a matching
        /// close tag.
        /// </summary>
        public DOCXMoveTrackChangeExportMoveToDescriptor(string id, bool foundInSource, int segmentPartId, ExportCircumstances openTagExportCircumStances)
        {
            Id = id;
            this.foundInSource = foundInSource;
            this.SegmentPartId = segmentPartId;
            this.openTagExportCircumStances = openTagExportCircumStances;
            this.closeTagExportCircumStances = ExportCircumstances.Missing;
        }

        public void UpdateCloseTagAction(ExportCircumstances closeTagExportCircumStances)
        {
            this.closeTagExportCircumStances = closeTagExportCircumStances;
        }

        /// <summary>
        /// Takes over the other descriptor's data, except Id, only when this one wasn't found in
        /// the source and the other was; otherwise nothing changes, so the first found-in-source
        /// match wins.
        /// </summary>
        public void UpdateMoveToDescriptorIfBetterMatch(DOCXMoveTrackChangeExportMoveToDescriptor descriptor)
        {
            if (!this.foundInSource && descriptor.foundInSource)
            {
                this.foundInSource = descriptor.foundInSource;
                this.SegmentPartId = descriptor.SegmentPartId;
                this.openTagExportCircumStances = descriptor.openTagExportCircumStances;
                this.closeTagExportCircumStances = descriptor.closeTagExportCircumStances;
            }
        }

        /// <summary>
        /// Callers check IsClosePairPresent first, since an unpaired open tag throws here; the
        /// value returned is the open tag's circumstance.
        /// </summary>
        public ExportCircumstances GetExportCircumstances()
        {
            if (closeTagExportCircumStances == ExportCircumstances.Missing)
            {
                throw new Exception("mmq-moveTo missing closing tag pair! Should not be checked for export action!");
            }

            return openTagExportCircumStances;
        }

        public bool IsClosePairPresent()
        {
            return closeTagExportCircumStances != ExportCircumstances.Missing;
        }
    }

    public class DOCXMoveTrackChangeExportMoveFromDescriptor
    {
        public readonly string Id;
        public int SegmentPartId;
        private bool foundInSource;
        private ExportCircumstances emptyTagExportCircumStances;

        public DOCXMoveTrackChangeExportMoveFromDescriptor(string id, bool foundInSource, int segmentPartId, ExportCircumstances emptyTagExportCircumStances)
        {
            Id = id;
            this.foundInSource = foundInSource;
            this.SegmentPartId = segmentPartId;
            this.emptyTagExportCircumStances = emptyTagExportCircumStances;
        }

        /// <summary>
        /// Same first-found-in-source rule as the move-to descriptor, for the single tag's data.
        /// </summary>
        public void UpdateMoveFromDescriptorIfBetterMatch(bool foundInSource, int segmentPartId, ExportCircumstances circumstance)
        {
            if (!this.foundInSource && foundInSource)
            {
                this.foundInSource = foundInSource;
                this.SegmentPartId = segmentPartId;
                this.emptyTagExportCircumStances = circumstance;
            }
        }

        public ExportCircumstances GetExportCircumstances()
        {
            return emptyTagExportCircumStances;
        }
    }

    public class DOCXMoveTrackChangeExportObjectListProcessingHelper
    {
        /// <summary>
        /// Ids of the move tag handled last; a move-to close tag reuses them unread, so it has to
        /// follow its own open tag with no other move tag in between.
        /// </summary>
        private string commonId = string.Empty;
        private string moveTrackChangeObjectId = string.Empty;

        private readonly List<ITransUnitObject> replacementList = new List<ITransUnitObject>();
        public List<ITransUnitObject> GetReplacementList => replacementList;

        /// <summary>
        /// Replaced with a fresh list at each exported open tag, so a list already handed to the
        /// helper isn't appended to again.
        /// </summary>
        private List<ITransUnitObject> exportableMoveToContent = new List<ITransUnitObject>();

        /// <summary>
        /// Tracked changes open outside any move destination; the inside stack holds those opened
        /// within one plus the outer ones closed at its open tag.
        /// </summary>
        private readonly Stack<TransUnitElement> changeTrackStack = new Stack<TransUnitElement>();
        private readonly Stack<TransUnitElement> changeTrackStackInsideMoveTo = new Stack<TransUnitElement>();

        private bool insideRemovableMoveTo = false;
        private bool insideExportableMoveTo = false;
        /// <summary>
        /// True while the inside stack holds an mmq-del, including an outer deletion carried in at
        /// the open tag.
        /// </summary>
        private bool insideDeletion = false;

        public void HandleNonTrackChangeObject(ITransUnitObject tuo)
        {
            if (insideRemovableMoveTo) //All segments inside mmq-moveTo:XXX must be removed, because they are just a copy of the tar part
            {
                return;
            }

            // Within an exported move destination, content under a deletion is dropped; other
            // content goes both into the collected list and into the output.
            if (insideExportableMoveTo)
            {
                if (insideDeletion)
                {
                    return;
                }

                exportableMoveToContent.Add(tuo);
            }
            replacementList.Add(tuo);
        }

        /// <summary>
        /// With Export or Reject the matching inside flag is set by the open tag and cleared by the
        /// close. Export keeps both tags and, on close, registers the collected content under the
        /// current ids. Reject drops the tags and content but still closes and reopens outer
        /// tracked changes. Accept and Remove drop the tag and leave the flags as they are.
        /// </summary>
        public void HandleMoveToTrackChange(TransUnitElement tue, DOCXMoveTrackChangesHelper moveTrackChangeHelper, string transUnitId)
        {
            if (!tue.IsClose)
            {
                if (!tue.HasAttribute("mmq-commonId", false)) throw new Exception("Attribute not found.");
                commonId = tue.GetAttributeValue("mmq-commonId");

                if (!tue.HasAttribute("id", false)) throw new Exception("Attribute not found.");
                moveTrackChangeObjectId = tue.GetAttributeValue("id");
            }

            switch (moveTrackChangeHelper.GetExportActionForMoveTrackChangeDuringObjectListProcessing(commonId, moveTrackChangeObjectId, transUnitId, true))
            {
                case ExportAction.Export:
                    insideExportableMoveTo = !tue.IsClose;
                    if (tue.IsClose)
                    {
                        moveTrackChangeHelper.AddMoveToExportList(commonId, moveTrackChangeObjectId, exportableMoveToContent);
                        replacementList.Add(tue);
                        HandleTrackChangesAfterMoveTrackChangeCloseTag();
                    }
                    else
                    {
                        exportableMoveToContent = new List<ITransUnitObject>();
                        HandleTrackChangesBeforeMoveTrackChangeOpenTag();
                        replacementList.Add(tue);
                    }
                    break;
                case ExportAction.Reject:
                    insideRemovableMoveTo = !tue.IsClose;
                    if (tue.IsClose)
                    {
                        HandleTrackChangesAfterMoveTrackChangeCloseTag();
                    }
                    else
                    {
                        HandleTrackChangesBeforeMoveTrackChangeOpenTag();
                    }
                    break;
                case ExportAction.Accept:
                case ExportAction.Remove:
                    break;
                default:
                    throw new Exception("Unhandled export action.");
            }
        }

        /// <summary>
        /// A move source is a single tag. With Export and a known pair it becomes an open tag, then
        /// the content the helper returns for these ids, then an attribute-less element of the same
        /// name that closes it; without a pair it is dropped. Reject keeps the tag and Accept and
        /// Remove drop it.
        /// </summary>
        public void HandleMoveFromTrackChange(TransUnitElement tue, DOCXMoveTrackChangesHelper moveTrackChangeHelper, string transUnitId)
        {
            if (!tue.HasAttribute("mmq-commonId", false)) throw new Exception("Attribute not found.");
            commonId = tue.GetAttributeValue("mmq-commonId");

            if (!tue.HasAttribute("id", false)) throw new Exception("Attribute not found.");
            moveTrackChangeObjectId = tue.GetAttributeValue("id");

            switch (moveTrackChangeHelper.GetExportActionForMoveTrackChangeDuringObjectListProcessing(commonId, moveTrackChangeObjectId, transUnitId, false))
            {
                case ExportAction.Export:
                    if (moveTrackChangeHelper.MoveFromHasMoveToPair(commonId, moveTrackChangeObjectId))
                    {
                        tue.ChangeType(ExITagType.Open);
                        replacementList.Add(tue);
                        replacementList.AddRange(moveTrackChangeHelper.GetMoveFromExportList(commonId, moveTrackChangeObjectId));
                        replacementList.Add(new TransUnitElement(tue.LocalName, null, false, true, tue.IsSimpleToken, tue.Type));
                    }
                    break;
                case ExportAction.Reject:
                    replacementList.Add(tue);
                    break;
                case ExportAction.Accept:
                case ExportAction.Remove:
                    break;
                default:
                    throw new Exception("Unhandled export action.");
            }
        }

        /// <summary>
        /// A close tag with nothing open on the stack for its context makes Pop throw. Tags inside
        /// a move destination aren't emitted here; only those still open at its close are reopened
        /// by HandleTrackChangesAfterMoveTrackChangeCloseTag.
        /// </summary>
        public void HandleTrackChange(TransUnitElement tue)
        {
            if (tue.IsClose)
            {
                if (!insideRemovableMoveTo && !insideExportableMoveTo) changeTrackStack.Pop();
                else changeTrackStackInsideMoveTo.Pop();
            }
            else
            {
                if (!insideRemovableMoveTo && !insideExportableMoveTo) changeTrackStack.Push(tue);
                else changeTrackStackInsideMoveTo.Push(tue);
            }

            insideDeletion = changeTrackStackInsideMoveTo.Any(ct => ct.LocalName == "mmq-del");

            if (!insideRemovableMoveTo && !insideExportableMoveTo)
            {
                replacementList.Add(tue);
            }
        }

        /// <summary>
        /// Popping reverses the order set up at the open tag: with ins then del open outside (del
        /// on top), the closes went out as del, ins and the reopens come out as ins, del, restoring
        /// the stack and the nesting.
        /// </summary>
        public void HandleTrackChangesAfterMoveTrackChangeCloseTag()
        {
            while (changeTrackStackInsideMoveTo.Count > 0)
            {
                var ct = changeTrackStackInsideMoveTo.Pop();
                changeTrackStack.Push(ct);
                replacementList.Add(ct);
            }
        }

        /// <summary>
        /// Closes each tracked change open outside, innermost first, and moves it to the inside
        /// stack so it can be reopened after the move close tag.
        /// </summary>
        public void HandleTrackChangesBeforeMoveTrackChangeOpenTag()
        {
            while (changeTrackStack.Count > 0)
            {
                var ct = changeTrackStack.Pop();
                changeTrackStackInsideMoveTo.Push(ct);
                replacementList.Add(new TransUnitElement(ct.LocalName, null, false, true, ct.IsSimpleToken, ct.Type));
            }
        }
    }
}
