/*
 * Defines an exception type that adds nothing to Exception except its own type, which catch blocks
 * can match. The three public constructors forward to the base, and the protected one rebuilds an
 * instance from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.NewOidcUserNotification.Exceptions
{
    [Serializable]
    public class MaxRecipientCountReachedException : Exception
    {
        public MaxRecipientCountReachedException() { }
        public MaxRecipientCountReachedException(string message) : base(message) { }
        public MaxRecipientCountReachedException(string message, Exception inner) : base(message, inner) { }
        protected MaxRecipientCountReachedException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
