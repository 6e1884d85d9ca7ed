/*
 * Reasons a heavy resource operation can fail; None means no error.
 */
namespace RentaZo.Controls.ResFx
{
    public enum HeavyResourceOperationErrorType
    {
        None,
        OnOtherServer,
        IsMasterServerResource,
        IsQTerm,
        HasNoPermission
    }
}
