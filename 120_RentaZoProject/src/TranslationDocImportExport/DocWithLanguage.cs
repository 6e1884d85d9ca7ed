/*
 * Immutable pairing of a document name with a language code, both fixed at construction.
 */
namespace RentaZo.Project.TranslationDocImportExport
{
    public class DocWithLanguage
    {
        public readonly string DocumentName;
        public readonly string LangCode;
        public DocWithLanguage(string documentName, string langCode)
        {
            this.DocumentName = documentName;
            this.LangCode = langCode;
        }
    }
}
