/*
 * Implements the XML wire format with DataContractSerializer. Every read and write builds a new
 * serializer for the requested or runtime type, carrying the injected known types and surrogate
 * provider. Request bodies are labelled application/xml with a utf-8 charset, and a null body
 * becomes empty content with the same header.
 */
using RentaZo.HttpApiClient.Abstractions;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;

namespace RentaZo.HttpApiClient
{
    public abstract class DataContractApiClient : AbstractApiClient
    {
        private IKnownTypesProvider knownTypesProvider;

        private ISerializationSurrogateProvider serializationSurrogateProvider;

        protected DataContractApiClient(IHttpClientFactory httpClientFactory, ILoggerFactory loggerFactory, IKnownTypesProvider knownTypesProvider,
            ISerializationSurrogateProvider serializationSurrogateProvider) : base(httpClientFactory, loggerFactory)
        {
            this.knownTypesProvider = knownTypesProvider;
            this.serializationSurrogateProvider = serializationSurrogateProvider;
        }

        /// <summary>
        /// Uses a serializer built for T itself, so the body's root element must belong to T's data
        /// contract.
        /// </summary>
        protected override T Deserialize<T>(Stream stream)
        {
            var dataContractSerializer = GetDataContractSerializer(typeof(T));
            var result = dataContractSerializer.ReadObject(stream);
            return (T)result;
        }

        protected override HttpContent Serialize(object obj)
        {
            if (obj == null)
            {
                var result = new ByteArrayContent(Array.Empty<byte>())
                {
                    Headers = { ContentType = new MediaTypeHeaderValue("application/xml") { CharSet = "utf-8" } }
                };
                return result;
            }

            var memoryStream = new MemoryStream();
            // Uses the object's runtime type rather than a declared type, so a derived object is
            // written with its own contract.
            var serializer = GetDataContractSerializer(obj.GetType());
            serializer.WriteObject(memoryStream, obj);
            // Rewinds after writing; StreamContent reads from the current position, so without
            // this the body would be empty.
            memoryStream.Seek(0L, SeekOrigin.Begin);
            var content = new StreamContent(memoryStream)
            {
                Headers = { ContentType = new MediaTypeHeaderValue("application/xml") { CharSet = "utf-8" } }
            };
            return content;
        }

        private DataContractSerializer GetDataContractSerializer(Type type)
        {
            var settings = new DataContractSerializerSettings
            {
                MaxItemsInObjectGraph = int.MaxValue,
                KnownTypes = knownTypesProvider.KnownTypes
            };
            var dataContractSerializer = new DataContractSerializer(type, settings);

            // Lets the surrogate provider substitute types during both reading and writing.
            dataContractSerializer.SetSerializationSurrogateProvider(serializationSurrogateProvider);

            return dataContractSerializer;
        }
    }
}
