using RentaZo.Telemetry.Sender;

namespace RentaZo.Telemetry.Sender
{
    public interface ITelemetrySenderAgentFactory
    {
        // The implementor should try to figure out an available IngestionServer for the current user.
        // Found server should be returned, and that server's status.
        bool TryGetAvailableSenderAgent(out ITelemetrySenderAgent senderAgent, out IngestionServerStatus serverStatus);
    }
}
