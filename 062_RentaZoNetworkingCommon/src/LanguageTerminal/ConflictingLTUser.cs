/*
 * Serializable record of an existing user that clashes with a new one, holding its ID, username,
 * full name, email and user type.
 */
using RentaZo.Security.LT;

namespace RentaZo.Networking.Common.LanguageTerminal
{
  [System.Serializable]
  public class ConflictingLTUser
  {
    public string LTID;
    public string Username;
    public string FullName;
    public string Email;
    public LTUserType UserType;

    /// <summary>
    /// Stores each argument as given, without checks or copying.
    /// </summary>
    public ConflictingLTUser(string ltid, string username, string fullName, string email, LTUserType userType)
    {
      this.LTID = ltid;
      this.Username = username;
      this.FullName = fullName;
      this.Email = email;
      this.UserType = userType;
    }
  }
}
