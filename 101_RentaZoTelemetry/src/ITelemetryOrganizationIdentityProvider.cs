/*
 * Supplies the organization tracking ID and its type from the server.
 */
namespace RentaZo.Telemetry
{
    public interface ITelemetryOrganizationIdentityProvider {
        string GetServerOrganizationTrackingId();
        string GetServerOrganizationTrackingIdType();
    }
}
