/*
 * Extends a document-row discussion context with the row's index and the LQA error it concerns.
 * LQAErrorTopicsViewModel uses these extra fields to tie topics to one error instead of the whole
 * row. The constructor forwards the preloaded topics to the base class.
 */
using System.Collections.Generic;
using RentaZo.Common.Interfaces;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.Discussion;

namespace RentaZo.Controls.WPF.Discussion
{
    public class DocumentRowLQAErrorDiscussionContext : DocumentRowDiscussionContext
    {
        public int RelatedRowIndex { get; private set; }

        public LQAErrorInfo RelatedLQAErrorInfo { get; private set; }

        /// <summary>
        /// Passes null as the fifth base-constructor argument. The row index and error info are
        /// stored only here and can't be changed from outside the class.
        /// </summary>
        public DocumentRowLQAErrorDiscussionContext(IProjectDiscussionContext projectContext, RelationType relationType, System.Guid relatedDocumentGuid, System.Guid relatedRowGuid,
            List<TopicEntryWithNotes> preLoadedTopicsWithNotes, int relatedRowIndex, LQAErrorInfo relatedLQAErrorInfo)
            : base(projectContext, relationType, relatedDocumentGuid, relatedRowGuid, null, preLoadedTopicsWithNotes)
        {
            RelatedRowIndex = relatedRowIndex;
            RelatedLQAErrorInfo = relatedLQAErrorInfo;
        }
    }
}
