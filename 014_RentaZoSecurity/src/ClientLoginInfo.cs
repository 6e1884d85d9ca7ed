/*
 * Serializable carrier for a login: user name, password hash and client version, set by the
 * constructor but held in public, writable fields.
 */
using System;
using RentaZo.Activator.Common;

namespace RentaZo.Security;
[Serializable]
public class ClientLoginInfo {
  public string UserName;
  public string PasswordHash;
  public RentaZoVersion ClientRentaZoVersion;

  public ClientLoginInfo(string userName, string passwordHash, RentaZoVersion clientRentaZoVersion) {
    UserName = userName;
    PasswordHash = passwordHash;
    ClientRentaZoVersion = clientRentaZoVersion;
  }
}
