/*
 * Defines a WebException subtype built from a message, with a serialization constructor for
 * deserializing it.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.WordfastCommon
{
    [Serializable]
    public class WordfastException : System.Net.WebException
    {
        public WordfastException(string message) : base(message)
        {
        }

        public WordfastException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
