// Missing from the first commit (no part holds it): when two entries count as duplicates (209's LanguageGroups,
// DuplicatedEntryManager, TBDuplicateFilterOptions).
namespace RentaZo.Termbase.GUI.DirectEdit
{
    public enum TermMatchingStrategy
    {
        // One shared term is enough.
        SomeTermSame,
        // Every term must be shared.
        AllTermsSame,
        // The filter form's and the options' name of SomeTermSame.
        AtLeastOneTermSame = SomeTermSame
    }
}
