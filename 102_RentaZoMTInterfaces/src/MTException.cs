/*
 * MT exception that passes a message, an English message and an optional inner exception straight
 * to UserException.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.MTInterfaces {
    [System.Serializable]
    public class MTException : UserException {
        public MTException(string message, string englishMessage, Exception innerException = null)
            : base(message, englishMessage, innerException) {
        }

        /// <summary>
        /// Serialization constructor that, with the Serializable attribute, lets the runtime
        /// rebuild the exception from serialized data.
        /// </summary>
        public MTException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
