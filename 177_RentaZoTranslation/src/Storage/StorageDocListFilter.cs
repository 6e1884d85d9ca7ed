using System;

namespace RentaZo.Translation.Storage
{
    /// <summary>
    /// Explains a filter for listing documents.
    /// </summary>
    public class StorageDocListFilter
    {
        /// <summary>
        /// Can only list ALL the documents or the documents in ONE project.
        /// </summary>
        public Guid ProjectID = Guid.Empty;

        /// <summary>
        /// Can only list ALL the documents or just ONE document (this should also give back the ID of the project, too).
        /// </summary>
        public Guid DocumentID = Guid.Empty;

        /// <summary>
        /// Optional target language filter.
        /// </summary>
        public string TargetLangCode;

        /// <summary>
        /// List documents in the project.
        /// </summary>
        public StorageDocListFilter(Guid projectID)
        {
            // DocumentID keeps Guid.Empty and TargetLangCode stays null, which the comments above
            // treat as no filter on those.
            this.ProjectID = projectID;
        }

        /// <summary>
        /// List documents in the project and optionally with a target language.
        /// </summary>
        public StorageDocListFilter(Guid projectID, string targetLangCode)
        {
            this.ProjectID = projectID;
            this.TargetLangCode = targetLangCode;
        }

        /// <summary>
        /// List a document.
        /// </summary>
        public StorageDocListFilter(Guid projectID, Guid documentID)
        {
            // Sets both IDs; the comment above expects the project ID to be returned for a single
            // document.
            this.ProjectID = projectID;
            this.DocumentID = documentID;
        }
    }
}
