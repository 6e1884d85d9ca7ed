/*
 * Categories of the main category selector. None comes after the real categories, so the members
 * after it are aliases: Translation and Terminology reuse the values of TranslationMemories and
 * TermBases.
 */
namespace RentaZo.Controls.WPF.CategorySelector
{
    public enum MainCatSelectorCategories
    {
        Overview,
        Translations,
        TranslationMemories,
        TermBases,
        Settings,
        ReferenceDocuments,
        Muses,
        Packages,
        AutomatedActions,
        OnlineProjectSettings,
        History,
        Reports,
        People,
        StorageViewer,
        None,
        // 120's CategoryPageHandler: the translation memory and termbase tabs.
        Translation = TranslationMemories,
        Terminology = TermBases
    }
}
