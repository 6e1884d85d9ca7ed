/*
 * Serializable login data with product name, version and UI language; the two constructors differ
 * only in whether an encrypted password is supplied.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Activator.Common;

namespace RentaZo.Security;
[Serializable]
public class ClientLoginInfo2 {
  public readonly string UserName;
  public readonly string ProductName;
  public readonly RentaZoVersion ProductVersion;

  public readonly string PasswordHash;

  /// <summary>
  /// OptionalField lets streams written without this field deserialize; it then stays null, as the
  /// first constructor sets it.
  /// </summary>
  [OptionalField]
  public readonly byte[] EncryptedPassword;

  /// <summary>
  /// Nullable so that null means no encrypted password was given, while true or false tells whether
  /// the encrypted payload is hashed.
  /// </summary>
  [OptionalField]
  public readonly bool? IsEncryptedPasswordHashed;

  public readonly string UILangCode;

  public ClientLoginInfo2(string userName, string passwordHash, string productName, RentaZoVersion productVersion, string uiLangCode) {
    UserName = userName;
    PasswordHash = passwordHash;
    ProductName = productName;
    ProductVersion = productVersion;
    UILangCode = uiLangCode;

    EncryptedPassword = null;
    IsEncryptedPasswordHashed = null;
  }

  public ClientLoginInfo2(string userName, string passwordHash, byte[] encryptedPassword, bool isPasswordHashed, string productName, RentaZoVersion productVersion, string uiLangCode) {
    UserName = userName;
    PasswordHash = passwordHash;
    EncryptedPassword = encryptedPassword;
    IsEncryptedPasswordHashed = isPasswordHashed;
    ProductName = productName;
    ProductVersion = productVersion;
    UILangCode = uiLangCode;
  }
}
