/*
 * Exception type for an unavailable termbase. It provides the four usual constructors, so it can
 * carry a message, wrap an inner exception and be restored by serialization.
 */
using System;

namespace RentaZo.Networking.Common.MiroNex.Resources.Termbases.Exceptions
{
    [Serializable]
    public class TermbaseNotAvailableException : Exception
    {
        public TermbaseNotAvailableException() { }
        public TermbaseNotAvailableException(string message) : base(message) { }
        public TermbaseNotAvailableException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Called when the exception is deserialized. It works together with the Serializable
        /// attribute and only forwards to the base class.
        /// </summary>
        protected TermbaseNotAvailableException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
