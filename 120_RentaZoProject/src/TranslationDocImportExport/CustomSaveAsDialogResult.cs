/*
 * Answers from a save-as prompt, including variants that apply to all remaining items.
 */
namespace RentaZo.Project.TranslationDocImportExport
{
    public enum CustomSaveAsDialogResult
    {
        None,

        YesToAll,

        Yes,

        NoToAll,

        No
    }
}
