/*
 * Defines an exception with no data beyond Exception, so callers tell this failure apart only by
 * its type. The protected constructor taking SerializationInfo lets the [Serializable] type be
 * rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.NewOidcUserNotification.Exceptions
{
    [Serializable]
    public class InvalidRecipientException : Exception
    {
        public InvalidRecipientException() { }
        public InvalidRecipientException(string message) : base(message) { }
        public InvalidRecipientException(string message, Exception inner) : base(message, inner) { }
        protected InvalidRecipientException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
