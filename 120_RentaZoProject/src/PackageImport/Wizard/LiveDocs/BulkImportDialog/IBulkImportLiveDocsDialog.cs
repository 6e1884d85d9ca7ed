/*
 * Closes the bulk LiveDocs import dialog with the chosen LDImportOption and target options, and
 * warns about missing languages for a named corpus.
 */
namespace RentaZo.Project.PackageImport.Wizard.LiveDocs.BulkImportDialog
{
    internal interface IBulkImportLiveDocsDialog
    {
        void CloseWithResult(LDImportOption importOption, ImportIntoLiveDocsOptions result);

        void WarnImportMissingLanguages(string liveDocsName);
    }
}
