/*
 * A resource list controller's states: executing, or ready with or without an error.
 */
namespace RentaZo.Controls.ResFx
{
    public enum ResourceListControllerStatus
    {
        Executing,ReadyOk,ReadyError
    }
}
