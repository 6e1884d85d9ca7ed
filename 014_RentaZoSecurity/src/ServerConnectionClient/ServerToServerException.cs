using System;
using System.Runtime.Serialization;

namespace RentaZo.Security.ServerConnectionClient {

    /// <summary>
    /// An error happened during server to server communication.
    /// </summary>
    [Serializable]
    public class ServerToServerException : Exception {

        /// <summary>
        /// The default message assumes the failure involved the master server.
        /// </summary>
        public ServerToServerException() : base("An error happened while establishing connection with the master server.") {
        }

        public ServerToServerException(string message) : base(message) {
        }

        public ServerToServerException(string message, Exception innerException) : base(message, innerException) {
        }

        /// <summary>
        /// Serialization constructor required for [Serializable] exceptions to round-trip.
        /// </summary>
        protected ServerToServerException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    } // class ServerToServerException

    /// <summary>
    /// An error happened while communicating with the master server.
    /// </summary>
    [Serializable]
    public class ServerToServerCommunicationException : ServerToServerException {

        /// <summary>
        /// Always wraps the underlying failure; the details are in InnerException.
        /// </summary>
        public ServerToServerCommunicationException(Exception innerException) : base("An error happened while trying to communicate with the master server. See InnerException for details.", innerException) {
        }

        protected ServerToServerCommunicationException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    } // class ServerToServerCommunicationException
} // ns RentaZo.Security.ServerConnectionClient
