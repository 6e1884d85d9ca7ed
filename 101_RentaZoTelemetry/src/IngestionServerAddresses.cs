/*
 * Base URLs of the ingestion server for local debugging and for production.
 */
namespace RentaZo.Telemetry
{
    public static class IngestionServerAddresses
    {
        public const string LocalDebug = "http://localhost:4356";
        public const string Production = "https://telemetry.example";
    }
}
