/*
 * Two read-only grace-period flags set at construction; the constructor does not check how the two
 * combine.
 */
namespace RentaZo.Networking.Common.ServerConfig
{
    [System.Serializable]
    public class LicenseValidityInfo
    {
        public readonly bool GracePeriodIsActive;
        public readonly bool GracePeriodExpired;

        public LicenseValidityInfo(bool gracePeriodIsActive, bool gracePeriodExpired)
        {
            GracePeriodIsActive = gracePeriodIsActive;
            GracePeriodExpired = gracePeriodExpired;
        }
    }
}
