using RentaZo.ApplicationFramework;
using System;

namespace RentaZo.Translation // namespace-lint: ok-tested
{
    // The TranslationDocumentOpenParam passes info from the Gate to the TranslationDocument.
    public class TranslationDocumentOpenParam : BasicDocumentOpenParam // namespace-lint: ok-untested
    {
        /// <summary>
        /// Null when the base DocumentEnvironment is not a TranslationDocumentEnvironment. The
        /// constructor below accepts only that type, so it is non-null for instances built here.
        /// </summary>
        public TranslationDocumentEnvironment Environment // namespace-lint: ok-untested
        {
            get
            {
                return this.DocumentEnvironment as TranslationDocumentEnvironment; // namespace-lint: ok-untested
            }
        }
        #region Init
        public TranslationDocumentOpenParam(string filePath, TranslationDocumentEnvironment documentEnvironment)
            : base(filePath, documentEnvironment)
        {
            // The null check runs after the base constructor has already received the environment,
            // so the base never sees this check.
            if (documentEnvironment == null)
                throw new ArgumentNullException("documentEnvironment");
        }
        #endregion

    }
}
