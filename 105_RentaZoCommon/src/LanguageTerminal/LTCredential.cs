/*
 * Holds a user name and password pair; both fields stay public and writable after construction.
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
