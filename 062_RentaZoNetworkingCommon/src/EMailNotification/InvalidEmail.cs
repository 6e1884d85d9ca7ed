/*
 * A serializable record pairing a user's GUID and name with an e-mail address.
 */
using System;

namespace RentaZo.Networking.Common.EMailNotification
{
  [Serializable]
  public class InvalidEmail
  {
    public Guid UserGuid { get; set; }
    public string UserName { get; set; }
    public string EmailAddress { get; set; }
  }
}
