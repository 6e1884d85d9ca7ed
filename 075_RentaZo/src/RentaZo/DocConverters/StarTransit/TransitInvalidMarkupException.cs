using System;

namespace RentaZo.DocConverters.StarTransit
{
    /// <summary>Written from its callers (no part holds it): thrown by the StarTransit filter.</summary>
    [Serializable]
    public class TransitInvalidMarkupException : Exception
    {
        public TransitInvalidMarkupException(string message) : base(message) { }

        public TransitInvalidMarkupException(string message, Exception innerException) : base(message, innerException) { }
    }
}
