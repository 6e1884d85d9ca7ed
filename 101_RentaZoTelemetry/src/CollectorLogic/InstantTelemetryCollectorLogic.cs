/*
 * Forwards each measurement to a single-item sender as soon as the background collect task takes
 * it from the queue, with no local store. Each measurement is serialized to a JSON string and then
 * parsed back into a JObject for the sender. Flush has nothing to do, because nothing is held back
 * beyond the queue, and shutdown relies entirely on the base class draining the queue.
 */
using Newtonsoft.Json.Linq;
using RentaZo.Telemetry.Measurements;
using RentaZo.Telemetry.Sender;

namespace RentaZo.Telemetry.CollectorLogic
{
    public class InstantTelemetryCollectorLogic : TelemetryCollectorLogicBase
    {
        private readonly ISingleTelemetrySender dataTransporter;

        public InstantTelemetryCollectorLogic(ISingleTelemetrySender dataTransporter)
        {
            this.dataTransporter = dataTransporter;
            startCollectTask();
        }

        protected override void collectAction()
        {
            foreach (var measurement in collectQueue.GetConsumingEnumerable())
                dataTransporter.Send(JObject.Parse(measurement.ToJsonString()));
        }

        // implementing abstract method stub
        public override void Flush() { }

        // static factory method to get easy-to-read code at the caller.
        public static ITelemetryCollectorLogic Create(
            string globalAppDataDir,
            IProductInformationProvider  productInformationProvider,
            ITelemetryLogger logger) => new InstantTelemetryCollectorLogic(TelemetrySender.CreateSingleSender(
                globalAppDataDir,
                productInformationProvider.GetProductName(),
                productInformationProvider.GetProductVersion(),
                logger));
    }
}
