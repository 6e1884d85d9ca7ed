using System;

namespace RentaZo.Common.LanguageTerminal.Cas
{
    /// <summary>
    /// The ticket-granting ticket was refused (invalid or timed out); a new login is needed.
    /// </summary>
    public class InvalidTgtException : CasException
    {
        public InvalidTgtException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
