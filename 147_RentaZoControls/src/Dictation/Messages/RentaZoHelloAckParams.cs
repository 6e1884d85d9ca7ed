/*
 * Acknowledges a hello and gives the next heartbeat delay in seconds. IsValid rejects zero and
 * negative delays.
 */
namespace RentaZo.Controls.Dictation.Messages
{
    public class RentaZoHelloAckParams : IInputParameter
    {
        public readonly int NextHeartbeatInSecs;
        public RentaZoHelloAckParams(int nextHeartbeatInSecs)
        {
            this.NextHeartbeatInSecs = nextHeartbeatInSecs;
        }
        public bool IsValid()
        {
            return this.NextHeartbeatInSecs > 0;
        }
    }
}
