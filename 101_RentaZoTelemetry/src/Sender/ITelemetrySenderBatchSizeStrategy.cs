/*
 * Controls batch size with a minimum, a cap, and feedback on success and failure.
 */
namespace RentaZo.Telemetry.Sender
{
    public interface ITelemetrySenderBatchSizeStrategy
    {
        int MinBatchSize { get; }
        int CurrentBatchSize { get; }
        void SetMaxBatchSize(int maxBatchSize);
        void OnSuccess();
        void OnFailure();
    }
}
