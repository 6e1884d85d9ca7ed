/*
 * Closes the bulk translation memory dialog with an import option and, alongside it, the memory to
 * import into.
 */
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories.BulkImport
{
    internal interface IBulkImportTranslationMemoriesDialog
    {
        void CloseWithResult(TMImportOption result, TranslationMemoryItem importIntoTM);
    }
}
