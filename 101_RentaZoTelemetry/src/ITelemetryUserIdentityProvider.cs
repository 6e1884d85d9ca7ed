/*
 * Supplies primary and secondary tracking IDs and their type for a user.
 */
namespace RentaZo.Telemetry
{
    public interface ITelemetryUserIdentityProvider
    {
        string GetPrimaryTrackingId();
        string GetSecondaryTrackingId();
        string GetTrackingIdType();
    }
}
