using System;

namespace RentaZo.Common
{
    /// <summary>
    /// No stored language-terminal credential to log in with.
    /// </summary>
    public class NoLTCredentialAvailableException : Exception
    {
        public NoLTCredentialAvailableException(string message) : base(message)
        {
        }
    }
}
