/*
 * Base for desktop API HTTP handlers that turn a known server error response into a thrown
 * exception. The response body is read as a data contract ExceptionDto, whose serialized exception
 * bytes are deserialized and rethrown to the caller.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using Bridarix.Utils;
using RentaZo.Server.Api.Desktop.Model.Infrastructure;
using System.Threading.Tasks;
using RentaZo.Common.Telemetry;
using Microsoft.Extensions.Logging;

namespace RentaZo.Desktop.Client.QuaroRex
{
    public abstract class DesktopApiDelegatingHandler : DelegatingHandler
    {
        /// <summary>
        /// Status 418 marks a response whose body carries a serialized server exception.
        /// </summary>
        protected const HttpStatusCode KnownServerError = (HttpStatusCode)418;

        protected static DataContractSerializer CreateDataContractSerializer()
        {
            // Lifting the item limit to int.MaxValue lets large exception graphs deserialize.
            var settings = new DataContractSerializerSettings { MaxItemsInObjectGraph = int.MaxValue };

            var serializer = new DataContractSerializer(typeof(ExceptionDto), settings);
            return serializer;
        }

        protected static async Task HandleKnownServerError(HttpResponseMessage response, DataContractSerializer serializer)
        {
            var body = await response.Content.ReadAsStreamAsync();
            var exceptionDto = (ExceptionDto)serializer.ReadObject(body);

            using (var ms = new MemoryStream(exceptionDto.SerializedException))
            {
                var exception = (Exception)SerializationHelper.DeserializeFromMemory(ms);

                throw exception;
            }
        }
    }
}
