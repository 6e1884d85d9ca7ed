using System;
using System.Security.Cryptography;
using System.Text;

namespace Bridarix.Utils.Security
{
  /// <summary>
  /// Encrypts and decrypts strings with the data protection API; the result is Base64 text.
  /// </summary>
  public static class DPAPIHelper
  {
    /// <summary>
    /// Whose keys protect the data.
    /// </summary>
    public enum Store
    {
      CURRENT_USER,
      LOCAL_MACHINE,
      User = CURRENT_USER,
      CurrentUser = CURRENT_USER,
      // 062's EmailConfig and EncryptedApiKeyConfig: the machine's keys
      MACHINE = LOCAL_MACHINE,
      Machine = LOCAL_MACHINE
    }

    public static string Encrypt(string value, Store store = Store.LOCAL_MACHINE)
    {
      return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, getScope(store)));
    }

    public static string Decrypt(string data, Store store = Store.LOCAL_MACHINE)
    {
      return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(data), null, getScope(store)));
    }

    private static DataProtectionScope getScope(Store store)
    {
      return store == Store.LOCAL_MACHINE ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser;
    }
  }
}
