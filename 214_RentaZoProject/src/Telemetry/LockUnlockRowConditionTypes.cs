/*
 * Telemetry kinds for which rows a lock or unlock covered.
 */
namespace RentaZo.Project.Telemetry
{
    public enum LockUnlockRowConditionTypes
    {
        AllRows,
        Conditional,
        DifferentLanguage
    }
}
