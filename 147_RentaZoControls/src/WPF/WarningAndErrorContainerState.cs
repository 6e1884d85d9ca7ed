/*
 * Container states ordered by severity, and a change callback that takes two alert flags.
 */
namespace RentaZo.Controls.WPF
{
    public delegate void WaringAndErrorContainerChanged(bool alertParent, bool alertList);

    public enum WarningAndErrorContainerState
    {
        Ok,
        Warning,
        Error
    }
}
