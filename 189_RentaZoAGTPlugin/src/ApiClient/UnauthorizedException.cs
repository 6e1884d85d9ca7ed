/*
 * ApiException subtype for 401 responses; Authenticate catches it per region to try the next one,
 * and raises one itself when none accepts the key.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.AGTPlugin.ApiClient
{
    [Serializable]
    class UnauthorizedException : ApiException
    {
        public UnauthorizedException() { }

        public UnauthorizedException(int code, string body)
            : base(code, body)
        {
        }

        protected UnauthorizedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
