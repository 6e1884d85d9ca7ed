/*
 * Implements the protobuf wire format with protobuf-net's static Serializer, reading T straight
 * from the response stream.
 */
using RentaZo.HttpApiClient.Abstractions;
using Microsoft.Extensions.Logging;
using ProtoBuf;
using System.IO;
using System.Net.Http;

namespace RentaZo.HttpApiClient
{
    public abstract class ProtoApiClient : AbstractApiClient
    {
        protected ProtoApiClient(IHttpClientFactory httpClientFactory, ILoggerFactory loggerFactory)
            : base(httpClientFactory, loggerFactory)
        {
        }

        protected override T Deserialize<T>(Stream stream)
        {
            return Serializer.Deserialize<T>(stream);
        }

        protected override HttpContent Serialize(object obj)
        {
            using var memoryStream = new MemoryStream();
            Serializer.Serialize(memoryStream, obj);
            // ToArray copies the bytes out before the using disposes the MemoryStream; no
            // Content-Type header is set on this content.
            return new ByteArrayContent(memoryStream.ToArray());
        }
    }
}
