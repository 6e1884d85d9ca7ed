namespace RentaZo.Common.LanguageTerminal.Cas
{
    /// <summary>
    /// CAS refused the user name or password.
    /// </summary>
    public class InvalidCredentialCasException : CasException
    {
        public InvalidCredentialCasException() : base("Invalid user name or password.")
        {
        }
    }
}
