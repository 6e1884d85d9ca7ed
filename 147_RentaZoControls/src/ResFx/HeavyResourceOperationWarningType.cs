/*
 * Warnings for a heavy resource operation; None means no warning.
 */
namespace RentaZo.Controls.ResFx
{
    public enum HeavyResourceOperationWarningType
    {
        None,
        IsAssignedToProject
    }
}
