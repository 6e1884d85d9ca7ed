/*
 * Serializable pair of a server version and the minimum client version it requires.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Activator.Common;

namespace RentaZo.Security;
/// <summary>
/// All data are read-only!
/// </summary>
[Serializable]
public class LoginExtraInfo {
  public RentaZoVersion ServerVersion;
  /// <summary>
  /// Optional so that streams without this field still deserialize, leaving it at its default.
  /// </summary>
  [OptionalField]
  public RentaZoVersion MinClientVersionRequired;

  public LoginExtraInfo() {
  }

  public LoginExtraInfo(RentaZoVersion serverVersion, RentaZoVersion minClientVersionRequired) {
    ServerVersion = serverVersion;
    MinClientVersionRequired = minClientVersionRequired;
  }
}
