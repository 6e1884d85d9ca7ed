using System;

namespace RentaZo.DocConverters.StarTransit
{
    /// <summary>Written from its callers (no part holds it): thrown by the StarTransit filter.</summary>
    [Serializable]
    public class TransitInvalidFileException : Exception
    {
        public TransitInvalidFileException(string message) : base(message) { }

        public TransitInvalidFileException(string message, Exception innerException) : base(message, innerException) { }
    }
}
