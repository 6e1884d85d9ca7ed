// Missing from the first commit (no part holds it): which languages the duplicate finder compares (209's
// DuplicatedEntryManager, TBDuplicateFilterOptions.Language1/Language2, TBFilterForDuplicatesForm).
namespace RentaZo.Termbase.GUI.DirectEdit
{
    public enum FilteredLanguages
    {
        OnlyFirstLanguage,
        OnlySecondLanguage,
        Both,
        All
    }
}
