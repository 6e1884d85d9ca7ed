/*
 * Possible outcomes of a job: success, warning, failure or cancellation.
 */
namespace RentaZo.ClientBackup.Logic.Common.Models
{
    public enum JobStates
    {
        Success,
        Warning,
        Failed,
        Canceled
    }
}
