/*
 * Holds a user name and password in public fields, and the constructor stores both exactly as
 * passed.
 */
namespace RentaZo.Common.LanguageTerminal
{
    public class LTCredential
    {
        public string UserName;

        public string Password;

        public LTCredential(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }
    }
}
