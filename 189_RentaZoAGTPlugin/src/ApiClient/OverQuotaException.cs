/*
 * ApiException subtype that the translate call raises on a 403 response, so callers can tell a
 * quota refusal from other failures.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.AGTPlugin.ApiClient
{
    [Serializable]
    class OverQuotaException : ApiException
    {
        public OverQuotaException() { }

        public OverQuotaException(int code, string body)
            : base(code, body)
        {
        }

        protected OverQuotaException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
