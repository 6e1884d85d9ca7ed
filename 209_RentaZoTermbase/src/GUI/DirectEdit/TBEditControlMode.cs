// Missing from the first commit (no part holds it): the two modes of the termbase direct-edit screen
// (209's TBDirectEditControl, whose TBEditMode field holds it).
namespace RentaZo.Termbase.GUI.DirectEdit
{
    public enum TBEditControlMode
    {
        // Direct edit of the current termbase selection; first, so that a new control starts in it.
        NormalMode,
        // The duplicate command panel and the list of duplicates to review.
        DuplicateMode
    }
}
