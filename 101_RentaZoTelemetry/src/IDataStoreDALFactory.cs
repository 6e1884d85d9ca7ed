/*
 * Creates data store accessors for inserting and for maintenance work.
 */
namespace RentaZo.Telemetry
{
    public interface IDataStoreDALFactory
    {
        void Initialize();
        ITelemetryDataStoreDALForInsert CreateForInsert();
        ITelemetryDataStoreDALForMaintenance CreateForMaintenance();
    }
}
