using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Common.Telemetry.Dependencies
{
    /// <summary>
    /// Registers the telemetry lifecycle and logger: one local store serves both.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddCommonTelemetry(this IServiceCollection services)
        {
            services.AddSingleton<LocalTelemetryService>();
            services.AddSingleton<IRentazoTelemetryLifecycle>(sp => sp.GetRequiredService<LocalTelemetryService>());
            services.AddSingleton<IRentazoTelemetryLogger>(sp => sp.GetRequiredService<LocalTelemetryService>());
            return services;
        }
    }
}
