/*
 * Exposes one row of a TranslationDocument to the base jobs as an IScopeItem. Every property reads
 * the row at segmIndex from document.Document again on each access, so the values follow edits
 * made to that row. The index is not checked here.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.Project;

namespace RentaZo.ClientService.Implementation
{
    /// <summary>
    /// We implement the server-side tasks that desire an IScopeManager on this one.
    /// </summary>
    class ScopeItem : IScopeItem
    {
        private TranslationDocument document { get; set; }
        private int segmIndex { get; set; }

        /// <summary>
        /// segmIndex is the row's position in document.Document.
        /// </summary>
        public ScopeItem(TranslationDocument actDoc, int segmIndex)
        {
            this.document = actDoc;
            this.segmIndex = segmIndex;
        }

        public int RowIndex
        {
            get { return segmIndex; }
        }

        public Segment SourceSegment
        {
            get { return document.Document[segmIndex].Source; }
        }

        public Segment TargetSegment
        {
            get { return document.Document[segmIndex].Target; }
        }

        public RowMeta Meta
        {
            get { return document.Document[segmIndex].Meta; }
        }

        public RowDecoration Decoration
        {
            get { return document.Document[segmIndex].Decoration; }
        }

        public Guid RowID
        {
            get { return document.Document[segmIndex].RowID; }
        }

        public IDocumentSliceInfo SliceInfo
        {
            // The slice holding this row, or null when the document is not sliced.
            get { return document.Document.GetSliceInfoForRow(RowID); }
        }

        /// <summary>
        /// The document itself serves as the document info.
        /// </summary>
        public IDocumentInfo DocumentInfo
        {
            get { return document; }
        }
    }
}
