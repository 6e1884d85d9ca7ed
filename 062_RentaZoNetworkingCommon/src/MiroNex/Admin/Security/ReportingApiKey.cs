/*
 * Data-contract pair of client id and key strings, both settable and null until assigned.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Security
{
  [DataContract]
  public class ReportingApiKey
  {
    [DataMember]
    public string ClientId { get; set; }

    [DataMember]
    public string Key { get; set; }
  }
}
