/*
 * Tri-state selection, with Indeterminate as value 2 beside selected and unselected.
 */
namespace RentaZo.Common.ResFx
{
    public enum SelectionState
    {
        Unselected = 0,
        Selected = 1,
        Indeterminate = 2,
    }
}
