/*
 * Holds two grace-period flags set once by the constructor; they are stored independently, so
 * nothing here stops both being true or both false.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Configuration
{
  [DataContract]
  public class LicenseValidity
  {
    [DataMember]
    public bool GracePeriodIsActive { get; private set; }

    [DataMember]
    public bool GracePeriodExpired { get; private set; }

    public LicenseValidity(bool gracePeriodIsActive, bool gracePeriodExpired)
    {
      GracePeriodIsActive = gracePeriodIsActive;
      GracePeriodExpired = gracePeriodExpired;
    }
  }
}
