/*
 * Declares the dialog hooks of the LiveDocs wizard page and the import choice made for each
 * corpus.
 */
using RentaZo.Common.Job;
using RentaZo.Project.PackageImport.Wizard.LiveDocs.BulkImportDialog;
using RentaZo.Project.PackageImport.Wizard.LiveDocs.ImportDialog;

namespace RentaZo.Project.PackageImport.Wizard.LiveDocs
{
    internal interface ILiveDocsPage
    {
        ImportIntoLiveDocsOptions ShowImportIntoDialog(ImportLiveDocsControlViewModel controlViewModel);

        /// <summary>
        /// isRemote separates the remote case from the local one, and the result type carries the
        /// whole bulk decision.
        /// </summary>
        LDBulkActionResult ShowBulkImportIntoDialog(ImportLiveDocsControlViewModel controlViewModel, bool isRemote);
    }

    /// <summary>
    /// Choice made for each corpus: skip it, create a new one, import into an existing one, or link
    /// it.
    /// </summary>
    internal enum LDImportOption
    {
        DoNotImport,

        CreateNew,

        ImportIntoLD,

        Link
    }
}
