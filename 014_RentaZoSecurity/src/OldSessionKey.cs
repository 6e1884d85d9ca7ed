/*
 * Session key struct that serializes itself under the type name RentaZo.Security.SessionKey,
 * writing a guid and a LoginExtraInfo.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Activator.Common;
using RentaZo.Common.Interfaces;

namespace RentaZo.Security;
[Serializable]
public struct OldSessionKey : ISessionKey, ISerializable {
  [OptionalField]
  public LoginExtraInfo loginExtraInfo;

  /// <summary>
  /// Produces a key whose guid is Guid.Empty and whose payload carries only the version pair, built
  /// through LoginExtraInfo's parameterless constructor and initializers.
  /// </summary>
  public static OldSessionKey GetInvalidSessionKeyWithServerVersion(RentaZoVersion serverVersion, RentaZoVersion minClientVersionRequired) {
    return new OldSessionKey() {
      loginExtraInfo = new LoginExtraInfo() {
        ServerVersion = serverVersion,
        MinClientVersionRequired = minClientVersionRequired,
      },
      guid = Guid.Empty
    };
  }

  private Guid guid;

  public void GetObjectData(SerializationInfo info, StreamingContext context) {
    info.FullTypeName = "RentaZo.Security.SessionKey";
    info.AddValue("guid", guid); //Serializing as if its class would be RentaZo.Security.SessionKey
    info.AddValue("loginExtraInfo", loginExtraInfo);
  }
}
