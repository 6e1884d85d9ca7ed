/*
 * Termbase counterpart of the bulk LiveDocs dialog. Its missing-language warning returns a
 * nullable bool, whereas the LiveDocs version returns nothing.
 */
namespace RentaZo.Project.PackageImport.Wizard.TermBases.BulkImportDialog
{
    internal interface IBulkImportTermbaseDialog
    {
        void CloseWithResult(TBImportOption importOption, ImportIntoTermBaseOptions result);

        bool? WarnImportMissingLanguages(string termBaseName);
    }
}
