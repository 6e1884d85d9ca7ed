/*
 * Thrown when a message parameter cannot be converted or fails validation. The four constructors
 * follow the standard exception pattern, including the serialization constructor that
 * [Serializable] relies on.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Controls.Dictation.Messages
{
    [Serializable]
    public class InvalidMessageParameterException : Exception
    {
        public InvalidMessageParameterException()
        {
        }

        public InvalidMessageParameterException(string message) : base(message)
        {
        }

        public InvalidMessageParameterException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public InvalidMessageParameterException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
