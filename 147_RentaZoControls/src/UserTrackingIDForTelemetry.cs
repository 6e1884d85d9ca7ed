/*
 * Supplies telemetry user IDs that the static constructor computes once for the whole process.
 * When a primary ID derived from the Windows SID can be obtained, only that ID is set and the
 * secondary stays null. Otherwise the primary is null and a hash of the machine name plus the user
 * name becomes the secondary.
 */
using RentaZo.Common.Telemetry;
using RentaZo.Telemetry;
using System;

namespace RentaZo.Controls
{
    public class UserTrackingIDForTelemetry : ITelemetryUserIdentityProvider
    {
        private static readonly string primaryTrackingId;
        private static readonly string secondaryTrackingId;

        static UserTrackingIDForTelemetry()
        {
            if (!TrackingIDHelper.TryGetPrimaryTrackingIDBasedOnWindowsSID(out primaryTrackingId))
            {
                string secondaryIdSource = TrackingIDHelper.MachineName + Environment.UserName;
                secondaryTrackingId = TrackingIDHelper.GetAnonimizedTrackingIDHash(secondaryIdSource);
                primaryTrackingId = null;
            }
        }

        public string GetPrimaryTrackingId()
        {
            return primaryTrackingId;
        }

        public string GetSecondaryTrackingId()
        {
            return secondaryTrackingId;
        }

        public string GetTrackingIdType()
        {
            return "user";
        }
    }
}
