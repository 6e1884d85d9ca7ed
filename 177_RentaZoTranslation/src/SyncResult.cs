namespace RentaZo.Translation
{
    /// <summary>
    /// Shows which sync scope actually ran, so callers can tell a skipped sync from one that was
    /// done.
    /// </summary>
    public enum SyncResult
    {
        /// <summary>
        /// No sync action was performed because it wasn't: 
        /// * needed (no sync for offline/local projects, minor saves, etc.),
        /// * possible (document errors, client not connected, etc.), or 
        /// * allowed (project archived/no transfer rights, etc.)
        /// </summary>
        Nop,
        QuickDocument,
        FullDocument,
        FullProject,
        Close,
        Offline,
        // 022's TranslationDocument.SyncToServer and its callers (Full/Partial: the sync brought data;
        // AccessRightsRevoked: the user lost the rights to the document in it)
        NotPerformed,
        NotNeeded,
        Full,
        Partial,
        AccessRightsRevoked,
        UndoRedoData,
        // the outcomes 022's TranslationControl partials test
        DocumentFinished,
        DocumentSemiDeleted,
        DocumentServerConflict,
        DocumentCommitConflict,
        OpenReadOnly,
        OpenForced,
        TransactionOK,
        Incorrected,
        Success,
        Unchanged
    }
}
