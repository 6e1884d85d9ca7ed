/*
 * Exception for failed AGT requests; the status-code constructor builds its message, and the
 * subclasses reuse it for particular statuses.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.AGTPlugin.ApiClient
{
    [Serializable]
    class ApiException : Exception
    {
        public ApiException() { }

        public ApiException(int code, string body)
            : base(BuildMessage(code, body))
        {
        }

        public ApiException(string message, Exception innerException) : base(message, innerException) { }

        protected ApiException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        private static string BuildMessage(int code, string body)
        {
            var message = $"The API request failed with code {code}.";

            // With code 500 and body "busy", the message ends "code 500. Response text: busy"; a
            // null or empty body adds nothing.
            if (!string.IsNullOrEmpty(body))
            {
                message += " Response text: " + body;
            }

            return message;
        }
    }
}
