/*
 * Display states of a work unit, from downloading to finished.
 */
namespace RentaZo.Controls.WorkUnit.Ui
{
    public enum OieWorkUnitStatus
    {
        Downloading,
        Error,
        Finished,
        Warning,
        Working
    }
}
