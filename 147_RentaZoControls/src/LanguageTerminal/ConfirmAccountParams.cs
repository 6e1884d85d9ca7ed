/*
 * Immutable pair of a confirmation code and e-mail address, bundled so both travel together as one
 * argument.
 */
namespace RentaZo.Controls.LanguageTerminal
{
    internal class ConfirmAccountParams
    {
        public readonly string ConfirmationCode;
        public readonly string EMail;

        public ConfirmAccountParams(string confirmationCode, string email)
        {
            ConfirmationCode = confirmationCode;
            EMail = email;
        }
    }
}
