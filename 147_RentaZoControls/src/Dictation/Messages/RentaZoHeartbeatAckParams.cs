/*
 * Heartbeat acknowledgement without fields, so only its type carries meaning.
 */
namespace RentaZo.Controls.Dictation.Messages
{
    public class RentaZoHeartbeatAckParams
    {
        public RentaZoHeartbeatAckParams()
        {
        }
    }
}
