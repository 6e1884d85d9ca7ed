using System;
using RentaZo.Translation;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo; // 071's, as ScopeManager.ScopeItem

namespace RentaZo.Project.Legacy
{
    /// <summary>
    /// Gives access to one segment of a translation document, which may come handy when making
    /// multi-file operations on the translation memory, termbase, and QA. This class implements such a scope.
    /// </summary>
    public class ScopeItem
    {
        TranslationDocument trdoc;
        int indexOfSegment = -1;
        bool undoSuppressed;
        bool undoListsCleared;
        IDocumentInfo documentInfo;

        Segment sourceSegment;
        Segment targetSegment;
        TranslationSegmentStatus status;

        public TranslationDocument TranslationDocument
        {
            get { return trdoc; }
        }

        /// <summary>
        /// The document info.
        /// </summary>
        public IDocumentInfo DocumentInfo
        {
            get { return documentInfo; }
        }

        /// <summary>
        /// Index of the current translation unit.
        /// </summary>
        public int IndexOfSegment
        {
            get { return indexOfSegment; }
            set
            {
                if (indexOfSegment != value)
                {
                    sourceSegment = null;
                    targetSegment = null;
                    status = null;
                }
                indexOfSegment = value;
            }
        }

        /// <summary>
        /// Gets the current source segment. Cached inside the item.
        /// </summary>
        public Segment SourceSegment
        {
            get
            {
                if (sourceSegment == null)
                {
                    // Read once and then kept, so changes made to the document through other paths
                    // are not seen here.
                    sourceSegment = trdoc.DataAccessor.GetSource(indexOfSegment);
                }

                return sourceSegment;
            }
        }

        /// <summary>
        /// Gets the tagged target. Could be null. Changing it changes the document.
        /// Cached inside the item.
        /// </summary>
        public Segment TargetSegment
        {
            get
            {
                if (targetSegment == null)
                {
                    targetSegment = trdoc.DataAccessor.GetTarget(indexOfSegment);
                }

                return targetSegment;
            }
            set
            {
                // Writes are refused when undo is suppressed for the scope, because they would not
                // be recorded as undoable.
                if (undoSuppressed)
                {
                    throw new InvalidOperationException("Trying to set target but undo suppressed in scope");
                }
                // The document is written first and only then the cache, so a throwing write
                // leaves the old cached value.
                trdoc.DataAccessor.SetTarget(indexOfSegment, value);
                targetSegment = value;
            }
        }

        /// <summary>
        /// Gets and sets the translation status.
        /// </summary>
        public TranslationSegmentStatus Status
        {
            get
            {
                // A null cache means the status has not been read yet, so it is loaded from the
                // document.
                if (status == null)
                {
                    status = trdoc.DataAccessor.GetStatus(indexOfSegment);
                }
                return status;
            }
            set
            {
                if (undoSuppressed)
                {
                    throw new InvalidOperationException("Trying to set status but undo suppressed in scope");
                }
                this.trdoc.DataAccessor.SetStatus(indexOfSegment, value);
                status = value;
            }
        }

        /// <summary>
        /// Gets the comment.
        /// </summary>
        public string Comment
        {
            get { return trdoc.DataAccessor.GetComment(indexOfSegment); }
        }
        /// <summary>
        /// Sets both error and warning lists at once.
        /// </summary>
        /// <param name="errors"></param>
        /// <param name="warnings"></param>
        public void SetErrorsWarnings(
            SegmentInfoCollection errors, SegmentInfoCollection warnings)
        {
            // Errors and warnings are written straight to the document, without the undo check the
            // setters use.
            trdoc.DataAccessor.SetErrors(indexOfSegment, errors);
            trdoc.DataAccessor.SetWarnings(indexOfSegment, warnings);
        }

        /// <summary>
        /// updates the status in the data. :)
        /// </summary>
        public void UpdateStatusInData()
        {
            if (undoSuppressed)
            {
                throw new InvalidOperationException("UpdateStatusInData called but undo suppressed in scope");
            }
            // Without a cached status there is nothing to write back, so the document is left
            // unchanged.
            if (status == null)
            {
                return;
            }
            trdoc.DataAccessor.SetStatus(indexOfSegment, status);
        }

        /// <summary>
        /// Clears the Find and Replace marks.
        /// </summary>
        public void ClearFindReplaceMarks()
        {
            trdoc.DataAccessor.ClearFindReplaceMarks(indexOfSegment);
        }

        /// <summary>
        /// Clears the Document Sync marks.
        /// </summary>
        public void ClearDocumentSyncMarks()
        {
            trdoc.DataAccessor.ClearDocumentSyncMarks(indexOfSegment);
        }

        /// <summary>
        /// Determines whether this segment is a repetition of somewhere else.
        /// </summary>
        public Boolean IsRepetition
        {
            get { return trdoc.DataAccessor.GetRepetition(indexOfSegment); }
        }

        public void SetRepetition(Boolean value)
        {
            // Repetition flags may only be changed after the undo lists were cleared, as the
            // change is not undoable.
            if (!undoListsCleared)
            {
                throw new InvalidOperationException("SetRepetition called but undo lists were not cleared in scope");
            }
            trdoc.DataAccessor.SetRepetition(indexOfSegment, value);
        }

        /// <summary>
        /// Constructs the item, setting the document it points to.
        /// </summary>
        /// <param name="doc">Document it has to point to.</param>
        /// <param name="index">Index of the segment in the doc.</param>
        public ScopeItem(TranslationDocument doc, int index,
            Boolean undoSuppressed, Boolean undoListsCleared, IDocumentInfo docInfo)
        {
            trdoc = doc;
            indexOfSegment = index;
            this.undoSuppressed = undoSuppressed;
            this.undoListsCleared = undoListsCleared;
            this.documentInfo = docInfo;
        }
    }
}
