/*
 * Core surface that measurements use: product and identity providers, adding a committed
 * measurement, sending pending data, stamping tracking IDs from the current context into a
 * measurement, and the local, test mode and per-server collection switches. Each Set method
 * returns the measurement type it receives.
 */
using System;
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Telemetry
{
    public interface ITelemetryCollectorCore : IDisposable
    {
        IProductInformationProvider ProductInformationProvider { get; }
        ITelemetryUserIdentityProvider UserIdentityProvider { get; }
        ITelemetryOrganizationIdentityProvider OrganizationIdentityProvider { get; }

        void Add(Measurement data);
        void SendPending();
        TMeasurement SetTrackingIdsInCurrentContext<TMeasurement>(TMeasurement data) where TMeasurement : Measurement;
        TMeasurement SetOrganizationTrackingIdCurrentContext<TMeasurement>(TMeasurement data) where TMeasurement : Measurement;

        bool IsLocalTelemetryCollectionEnabled { get; }
        bool IsTelemetryTestMode { get; }
        bool IsServerTelemetryCollectionEnabled(string urlOfServer);
    }
}
