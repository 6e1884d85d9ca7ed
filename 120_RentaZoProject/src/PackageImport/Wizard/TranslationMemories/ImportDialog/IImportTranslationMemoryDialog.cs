
/*
 * Closes the single translation memory dialog and returns the selected memory.
 */
namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog
{
    internal interface IImportTranslationMemoryDialog
    {
        void CloseWithResult(TranslationMemoryItem result);
    }
}
