/*
 * Declares the translation memory wizard page hooks: the single dialog returns the chosen
 * TranslationMemoryItem directly, and the bulk dialog returns a TMBulkActionResult.
 */
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.BulkImport;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories
{
    internal interface ITranslationMemoriesPage
    {
        TranslationMemoryItem ShowImportIntoDialog(ImportTranslationMemoryControlViewModel controlViewModel);

        TMBulkActionResult ShowBulkImportIntoDialog(ImportTranslationMemoryControlViewModel controlViewModel, bool isRemote);
    }

    /// <summary>
    /// Public, unlike the matching termbase and LiveDocs option enums, but with the same four
    /// values.
    /// </summary>
    public enum TMImportOption
    {
        DoNotImport,

        CreateNew,

        ImportIntoTM,

        Link
    }
}
