/*
 * Exception that carries an HTTP status code alongside its message. GetObjectData writes the code
 * under the key StatusCode, and the serialization constructor reads it back, so both must use the
 * same key.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus
{
    [Serializable]
   public class TausException: Exception
   {
        public HttpStatusCode StatusCode { get; }
        public TausException(HttpStatusCode statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }
        protected TausException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            StatusCode = (HttpStatusCode)info.GetValue("StatusCode", typeof(HttpStatusCode));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("StatusCode", StatusCode);
            base.GetObjectData(info, context);
        }
   }
}
