/*
 * Enumerates four sync states: idle, started, failed and succeeded.
 */
namespace RentaZo.Translation.LTTimeLogging.Common.ViewModels
{
    public enum LTSyncStates
    {
        Idle,
        Started,
        Failed,
        Succeeded
    }
}
