/*
 * An exception that pairs a formatted message with an HTTP status code, kept in a settable
 * property.
 */
using System;
using System.Net;

namespace RentaZo.Security.Server.WCF
{
    /// <summary>
    /// Proper http exception for the frontend. 
    /// </summary>
    [Serializable]
    public class WebUserException : Exception
    {
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// The message always goes through string.Format, even when args is empty, so a literal
        /// brace in friendyMessage must be doubled or a FormatException is thrown.
        /// </summary>
        public WebUserException(HttpStatusCode statusCode, string friendyMessage, params object[] args)
            : base(string.Format(friendyMessage, args))
        {
            StatusCode = statusCode;
        }

        public WebUserException(Exception innerException, HttpStatusCode statusCode, string friendyMessage, params object[] args)
      : base(string.Format(friendyMessage, args), innerException)
        {
            StatusCode = statusCode;
        }

        protected WebUserException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
    }
}
