/*
 * Sends one measurement JSON object immediately.
 */
using Newtonsoft.Json.Linq;

namespace RentaZo.Telemetry.Sender
{
    public interface ISingleTelemetrySender
    {
        void Send(JObject measurement);
    }
}
