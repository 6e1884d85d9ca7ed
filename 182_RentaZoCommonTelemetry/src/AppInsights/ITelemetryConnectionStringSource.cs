using System.Threading.Tasks;

namespace RentaZo.Common.Telemetry.AppInsights
{
    /// <summary>
    /// Supplies the connection string of the telemetry ingestion, cached in the given data file.
    /// </summary>
    public interface ITelemetryConnectionStringSource
    {
        Task<string> GetConnectionStringAsync(string dataFilePath);
    }
}
