using Bridarix.Utils.Serialization;

using RentaZo.CoreStructures;

namespace RentaZo.Translation.Storage
{
    /// <summary>
    /// Storage of documents and their related data in the local document database.
    /// </summary>
    public interface ISqlCeStorageService
    {
        /// <summary>
        /// Loads an entire document. In contrast to LoadDocumentWithoutTranslations,
        /// the full document version information is also parsed in this method, so
        /// you don't have to call that method explicitly. Avoid using this method
        /// if you can, because it is very slow on big documents.
        /// </summary>
        TranslationDocumentCore LoadDocument(DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments);

        /// <summary>
        /// In order to handle transition of content file to DB4, if the file version is 0x00010003 then load the LQA model from the mqxlf file,
        /// otherwise the model is loaded from the DB4.
        /// </summary>
        LQAModel LoadDocumentLQAModel(DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments);

        ExternalPreviewInfoContainer LoadExternalPreviewInfo(DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments);

        TagDefinitionContainer LoadTagDefinition(DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments);

        /// <summary>
        /// Saves the document to file. The file must exist: this method doesn't create it
        /// because it needs certain bookkeeping information. If you have to save a new
        /// document, use the project context's ImportDocuments, which can create them
        /// if necessary from any input.
        /// </summary>
        SaveResult SaveDocument(TranslationDocumentCore document, SavePreferences savePref = null);
        /// <summary>
        /// If transfering a document (server-client), in case of creating DB4 from DB3, we have to save the workflow info,
        /// in one DB transaction.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="workflowInfo"></param>
        /// <param name="savePref"></param>
        /// <returns></returns>
        SaveResult SaveDocumentAndWorkflowInfo(TranslationDocumentCore document,
            ICompactSerializable workflowInfo, SavePreferences savePref);

        void SaveDocumentExternalPreviewInfo(DocumentInfo docInfo, ICompactSerializable externalPreviewInfo);

        /// <summary>
        /// Saves a split or joined document's rows in the document file between given start and
        /// length. Assumes the document on disk has the same number of segments as the
        /// one in Context. This operation is much cheaper than calling SaveDocument.
        /// If the write operation fails for some reason, the file content is left unchanged.
        /// </summary>
        SaveResult SaveDocumentRowsAtSplitJoin(TranslationDocumentCore document,
            int srcRangeStartIdx, int srcRangeLength, int trgOverwriteRangeLength, SavePreferences savePref=null);
    }
}
