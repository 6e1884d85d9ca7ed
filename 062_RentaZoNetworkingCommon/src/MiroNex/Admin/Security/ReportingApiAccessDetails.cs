/*
 * Pairs an address string with a ReportingApiKey; both properties are settable and start null.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Security
{
  [DataContract]
  public class ReportingApiAccessDetails
  {
    [DataMember]
    public string Address { get; set; }

    [DataMember]
    public ReportingApiKey ApiKey { get; set; }
  }
}
