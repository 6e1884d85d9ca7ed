/*
 * Exception that carries a MiroNexKnownErrorType alongside its message; only the message-and-type
 * constructor sets ErrorType, so the parameterless one leaves it at the enum's zero value.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    [Serializable]
    public class MiroNexException : System.Exception
    {
        public readonly MiroNexKnownErrorType ErrorType;

        public MiroNexException()
        { }

        protected MiroNexException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }

        public MiroNexException(string message, MiroNexKnownErrorType errorType) : base(message)
        {
            ErrorType = errorType;
        }
    }
}
