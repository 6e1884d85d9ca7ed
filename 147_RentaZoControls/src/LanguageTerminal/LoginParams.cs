/*
 * Immutable e-mail and password pair, set once in the constructor and carried together as login
 * input.
 */
namespace RentaZo.Controls.LanguageTerminal
{
    public class LoginParams
    {
        public readonly string EMailAddress;
        public readonly string Password;

        public LoginParams(
            string emailAddress,
            string password)
        {
            EMailAddress = emailAddress;
            Password = password;
        }
    }
}
