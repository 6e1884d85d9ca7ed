// Missing from the first commit (no part holds it): what the duplicate finder does with an entry of a duplicate group
// (209's DuplicatedTBEntryWrapper, DuplicatedTBEntryGroup, TBFilterForDuplicatesForm, TBDirectEditControl).
namespace RentaZo.Termbase.GUI.DirectEdit
{
    public enum DuplicatedTBEntryAction
    {
        // The entry the others of its group are merged into.
        Master,
        Merge,
        Delete,
        Skip
    }
}
