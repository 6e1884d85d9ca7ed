/*
 * Tells when the next heartbeat is due, in seconds. IsValid rejects zero and negative values, so
 * MessageHandler refuses them.
 */
namespace RentaZo.Controls.Dictation.Messages
{
    public class RentaZoHeartbeatParams : IInputParameter
    {
        public readonly int NextHeartbeatInSecs;
        public RentaZoHeartbeatParams(int nextHeartbeatInSecs)
        {
            this.NextHeartbeatInSecs = nextHeartbeatInSecs;
        }
        public bool IsValid()
        {
            return this.NextHeartbeatInSecs > 0;
        }
    }
}
