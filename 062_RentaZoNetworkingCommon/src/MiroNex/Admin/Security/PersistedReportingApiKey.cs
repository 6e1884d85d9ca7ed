/*
 * Plain holder of a client id and an encrypted key string, with no data-contract attributes.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Security
{
  public class PersistedReportingApiKey
  {
    public string ClientId { get; set; }

    public string EncryptedKey { get; set; }
  }
}
