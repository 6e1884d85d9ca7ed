/*
 * Declares three serializable exception types with the usual set of constructors. None adds fields
 * or behaviour, so each differs from Exception only in its type, which lets callers catch each
 * case separately.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.NewOidcUserNotification
{

    /// <summary>
    /// Marking the type serializable lets the runtime serialize it; deserializing it then calls the
    /// protected constructor below.
    /// </summary>
    [Serializable]
    public class NotUniqueRecipientException: Exception
    {
        public NotUniqueRecipientException() { }
        public NotUniqueRecipientException(string message) : base(message) { }
        public NotUniqueRecipientException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Deserialization calls this constructor; it passes the stored data to Exception, which
        /// restores message and inner exception.
        /// </summary>
        protected NotUniqueRecipientException(
        SerializationInfo info,
        StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class InvalidRecipientException : Exception
    {
        public InvalidRecipientException() { }
        public InvalidRecipientException(string message) : base(message) { }
        public InvalidRecipientException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Used for deserialization, like the matching constructor above.
        /// </summary>
        protected InvalidRecipientException(
        SerializationInfo info,
        StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MaxRecipientCountReachedException : Exception
    {
        public MaxRecipientCountReachedException() { }
        public MaxRecipientCountReachedException(string message) : base(message) { }
        public MaxRecipientCountReachedException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Used for deserialization, like the matching constructors above.
        /// </summary>
        protected MaxRecipientCountReachedException(
        SerializationInfo info,
        StreamingContext context) : base(info, context) { }
    }
}
