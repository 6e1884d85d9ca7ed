using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// SDK definition of the content source connection settings in the Project Templates (.mqres files). This must be kept in sync with the manually written code of the RentaZo Core project.
    /// </summary>
    /// <seealso cref="RentaZo.DesktopAPI.ContentSourceConnection.ContentSourceConnectionSettings"/>
    [Serializable]
    public class TemplateContentSourceSettings
    {
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        [NonSerialized]
        [System.Xml.Serialization.XmlAnyElement()]
        public System.Xml.XmlElement[] forwardCompatibleElements;

        /// <summary>
        /// The keep-assignments and skip-phase flags below are not set in the constructor and are
        /// not copied by Clone or checked by HasChanges.
        /// </summary>
        private bool reimportChangedDocuments;
        private bool removeDeletedFiles;
        private bool autoReimportChangedDocs;
        private bool keepUserAssignmentsAfterReimport;
        private bool skipTranslationPhase;
        private bool skipReviewPhase;
        private bool skipOutOfContextAlso;

        /// <summary>
        /// Notify user about documents that have changed on the content source. 
        /// </summary>
        private bool notifAboutContentModified;
        private bool notifAboutFailedAutoAssign;
        private bool notifAboutConnectionDeleted;
        private bool notifAboutSkippedUncompletedDocsFromReimport;
        private bool notifAboutDocumentReimport;
        private bool notifAboutPollingFailed;

        /// <summary>
        /// Whether changes should be made available as new versions of documents.
        /// </summary>
        public bool ReimportChangedDocuments
        {
            get { return reimportChangedDocuments; }
            set { reimportChangedDocuments = value; }
        }

        /// <summary>
        /// Whether documents that were removed from content source should be removed from project.
        /// </summary>
        public bool RemoveDeletedFiles
        {
            get { return removeDeletedFiles; }
            set { removeDeletedFiles = value; }
        }

        /// <summary>
        /// Re-import changes automatically or when in interactive mode ask the user?
        /// </summary>
        public bool AutoReimportChangedDocs
        {
            get { return autoReimportChangedDocs; }
            set { autoReimportChangedDocs = value; }
        }

        /// <summary>
        /// Get or set the notification setting about content modification flag.
        /// </summary>
        public bool NotifAboutContentModified
        {
            get { return notifAboutContentModified; }
            set { notifAboutContentModified = value; }
        }

        /// <summary>
        /// Get or set the notification setting about autoassign failiure flag.
        /// </summary>
        public bool NotifAboutFailedAutoAssign
        {
            get { return notifAboutFailedAutoAssign; }
            set { notifAboutFailedAutoAssign = value; }
        }

        /// <summary>
        /// Get or set the notification setting if content source connection deleted flag.
        /// </summary>
        public bool NotifAboutConnectionDeleted
        {
            get { return notifAboutConnectionDeleted; }
            set { notifAboutConnectionDeleted = value; }
        }

        /// <summary>
        /// Get or set the notification setting about the flag that some uncompleted docs were about to be reimported.
        /// </summary>
        public bool NotifAboutSkippedUncompletedDocsFromReimport
        {
            get { return notifAboutSkippedUncompletedDocsFromReimport; }
            set { notifAboutSkippedUncompletedDocsFromReimport = value; }
        }

        /// <summary>
        /// Get or set the notification setting about the finished automated document reimport flag.
        /// </summary>
        public bool NotifAboutDocumentReimport
        {
            get { return notifAboutDocumentReimport; }
            set { notifAboutDocumentReimport = value; }
        }

        /// <summary>
        /// Get or set the notification setting about the flag that the unsuccessful content source polling.
        /// </summary>
        public bool NotifAboutPollingFailed
        {
            get { return notifAboutPollingFailed; }
            set { notifAboutPollingFailed = value; }
        }

        /// <summary>
        /// Initializes properties with default values.
        /// </summary>
        public TemplateContentSourceSettings()
        {
            // These defaults turn on reimport and removal of deleted files but leave automatic
            // reimport off, so the user is asked first.
            this.reimportChangedDocuments = true;
            this.removeDeletedFiles = true;
            this.autoReimportChangedDocs = false;
            // All notifications start enabled.
            this.notifAboutContentModified = true;
            this.notifAboutFailedAutoAssign = true;
            this.notifAboutConnectionDeleted = true;
            this.notifAboutSkippedUncompletedDocsFromReimport = true;
            this.notifAboutDocumentReimport = true;
            this.notifAboutPollingFailed = true;
        }

        /// <summary>
        /// Deeply clones this object.
        /// </summary>
        /// <returns>Deep clone of this content source connection settings object.</returns>
        public TemplateContentSourceSettings Clone()
        {
            // Starting from the constructor means any field not copied here takes its constructor
            // default instead of this object's value.
            TemplateContentSourceSettings clone = new TemplateContentSourceSettings();
            clone.reimportChangedDocuments = this.reimportChangedDocuments;
            clone.removeDeletedFiles = this.removeDeletedFiles;
            clone.autoReimportChangedDocs = this.autoReimportChangedDocs;
            clone.notifAboutContentModified = this.notifAboutContentModified;
            clone.notifAboutFailedAutoAssign = this.notifAboutFailedAutoAssign;
            clone.notifAboutConnectionDeleted = this.notifAboutConnectionDeleted;
            clone.notifAboutSkippedUncompletedDocsFromReimport = this.notifAboutSkippedUncompletedDocsFromReimport;
            clone.notifAboutDocumentReimport = this.notifAboutDocumentReimport;
            clone.notifAboutPollingFailed = this.notifAboutPollingFailed;
            return clone;
        }

        /// <summary>
        /// Tells whether this object has changes compared to another object.
        /// </summary>
        /// <param name="originalData">The other object to compare this object to.</param>
        /// <returns>True if this object has changes compared to another object.</returns>
        public bool HasChanges(TemplateContentSourceSettings originalData)
        {
            // Only the flags listed here are compared; any field left out is never reported as a
            // change.
            return
                this.reimportChangedDocuments != originalData.reimportChangedDocuments
                || this.removeDeletedFiles != originalData.removeDeletedFiles
                || this.autoReimportChangedDocs != originalData.autoReimportChangedDocs
                || this.notifAboutContentModified != originalData.notifAboutContentModified
                || this.notifAboutFailedAutoAssign != originalData.notifAboutFailedAutoAssign
                || this.notifAboutConnectionDeleted != originalData.notifAboutConnectionDeleted
                || this.notifAboutSkippedUncompletedDocsFromReimport != originalData.notifAboutSkippedUncompletedDocsFromReimport
                || this.notifAboutDocumentReimport != originalData.notifAboutDocumentReimport
                || this.NotifAboutPollingFailed != originalData.notifAboutPollingFailed;
        }
    }
}
