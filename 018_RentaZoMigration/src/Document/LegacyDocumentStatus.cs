namespace RentaZo.Migration.Document
{
    internal enum LegacyDocumentStatus
    {
        /// <summary>
        /// The document is in translation status.
        /// </summary>
        TranslationInProgress = 0,

        /// <summary>
        /// Translation has been finished.
        /// </summary>
        TranslationFinished = 1,
            
        /// <summary>
        /// Proofreading has been finished.
        /// </summary>
        ProofreadingFinished = 2
    }
}
