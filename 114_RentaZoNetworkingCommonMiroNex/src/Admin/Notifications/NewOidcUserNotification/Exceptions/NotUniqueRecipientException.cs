/*
 * Defines an exception type with no extra fields, distinguished from other failures only by its
 * type. Its public constructors pass message and inner exception to Exception, and the protected
 * constructor supports deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.NewOidcUserNotification.Exceptions
{
    [Serializable]
    public class NotUniqueRecipientException : Exception
    {
        public NotUniqueRecipientException() { }
        public NotUniqueRecipientException(string message) : base(message) { }
        public NotUniqueRecipientException(string message, Exception inner) : base(message, inner) { }
        protected NotUniqueRecipientException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
