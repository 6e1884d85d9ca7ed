
/*
 * Closes the single LiveDocs import dialog with the chosen options and raises a missing-language
 * warning.
 */
namespace RentaZo.Project.PackageImport.Wizard.LiveDocs.ImportDialog
{
    internal interface IImportLiveDocsDialog
    {
        void CloseWithResult(ImportIntoLiveDocsOptions result);

        void WarnImportMissingLanguages(string liveDocsName);
    }
}
