using System;

namespace RentaZo.Common.LanguageTerminal.Cas
{
    /// <summary>
    /// A CAS (central login) request failed.
    /// </summary>
    public class CasException : Exception
    {
        public CasException()
        {
        }

        public CasException(string message) : base(message)
        {
        }

        public CasException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
