/*
 * Immutable bundle of the five values for registering an account: user name, e-mail, password,
 * first name and last name, stored from the constructor without checks.
 */
namespace RentaZo.Controls.LanguageTerminal
{
    internal class RegisterAccountParams
    {
        public readonly string UserName;
        public readonly string EMailAddress;
        public readonly string Password;
        public readonly string FirstName;
        public readonly string LastName;

        /// <summary>
        /// Order matters here, since all five parameters are strings and swapped arguments still
        /// compile.
        /// </summary>
        public RegisterAccountParams(string userName, string emailAddress, string password, string firstName, string lastName)
        {
            UserName = userName;
            EMailAddress = emailAddress;
            Password = password;
            FirstName = firstName;
            LastName = lastName;
        }
    }
}
