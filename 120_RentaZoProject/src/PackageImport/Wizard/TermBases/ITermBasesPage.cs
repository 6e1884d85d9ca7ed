/*
 * Declares the termbase wizard page hooks for the single and bulk import dialogs, plus the import
 * choice made for each termbase.
 */
using RentaZo.Project.PackageImport.Wizard.TermBases.ImportDialog;

namespace RentaZo.Project.PackageImport.Wizard.TermBases
{
    internal interface ITermBasesPage
    {
        ImportIntoTermBaseOptions ShowImportIntoDialog(ImportTermbaseControlViewModel controlViewModel);

        BulkImportDialog.TBBulkActionResult ShowBulkImportIntoDialog(ImportTermbaseControlViewModel controlViewModel, bool isRemote);
    }

    /// <summary>
    /// Has the same four choices as the LiveDocs and translation memory options, but is kept as a
    /// separate type.
    /// </summary>
    internal enum TBImportOption
    {
        DoNotImport,

        CreateNew,

        ImportIntoTB,

        Link
    }
}
