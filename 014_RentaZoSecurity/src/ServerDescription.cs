using System;
using RentaZo.Activator.Common;

namespace RentaZo.Security;
/// <summary>
/// All data are read-only!
/// </summary>
[Serializable]
public class ServerDescription {
  public RentaZoVersion ServerVersion;
  /// <summary>
  /// Carries only the server version.
  /// </summary>
  public ServerDescription(RentaZoVersion serverVersion) =>
    ServerVersion = serverVersion;
}
