using System.Collections.Generic;
using System.Threading.Tasks;
using RentaZo.Common.Telemetry.Configuration;

namespace RentaZo.Common.Telemetry.AppInsights
{
    /// <summary>
    /// Starts and stops the telemetry the program resolves from its dependency container.
    /// </summary>
    public interface IRentazoTelemetryLifecycle
    {
        Task Initialize(ITelemetryConfig config, string connectionStorageFilePath, Dictionary<string, string> contextParams);

        Task ShutDown();
    }
}
