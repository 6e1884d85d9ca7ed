using System;

namespace RentaZo.CP.Connectors.Interfaces.Exceptions
{
    /// <summary>
    /// A failure a connector reports to the server; ErrorCode names its kind.
    /// </summary>
    public class ConnectorException : Exception
    {
        public ConnectorException(string errorCode, string message, Exception innerException = null)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; private set; }
    }
}
