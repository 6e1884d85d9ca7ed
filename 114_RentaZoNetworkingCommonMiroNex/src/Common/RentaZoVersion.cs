/*
 * Carries a version as a plain string through serialization; the constructor stores it as given,
 * without parsing or checks.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
  using System;

  [DataContract]
  public class RentaZoVersion
  {
    [DataMember]
    public string Version { get; private set; }

    public RentaZoVersion(string version)
    {
      Version = version;
    }
  }
}
