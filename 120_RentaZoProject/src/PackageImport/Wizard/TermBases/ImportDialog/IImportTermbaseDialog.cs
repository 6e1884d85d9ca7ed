/*
 * Closes the single termbase import dialog with the chosen options; its missing-language warning
 * returns a nullable bool answer.
 */
using RentaZo.Project.PackageImport.Wizard.LiveDocs.ImportDialog;

namespace RentaZo.Project.PackageImport.Wizard.TermBases.ImportDialog
{
    internal interface IImportTermbaseDialog
    {
        void CloseWithResult(ImportIntoTermBaseOptions result);

        bool? WarnImportMissingLanguages(string termBaseName);
    }
}
