/*
 * Read-only client developer switches, such as certificate checks, test services, diagnostic
 * measurement with a result count, loading unsigned plugins, and a viewer path.
 */
#nullable enable
namespace RentaZo.Common.Interfaces
{
  public interface IClientDevConfig
  {
    bool NoCertRevocationCheck { get; }

    bool NoCertChecks { get; }

    bool ShowDashboardTestFunctions { get; }

    bool UseTestLanguageTerminalService { get; }

    bool DiagnosticMeasurementIsEnabled { get; }

    ushort DiagnosticMeasurementResultCount { get; }

    bool LoadUnsignedPlugins { get; }

    string RigiViewerPath { get; }

    bool TelemetryTestMode { get; }

    bool TestHeyRentaZoWithWebSocketClient { get; }
  }
}
