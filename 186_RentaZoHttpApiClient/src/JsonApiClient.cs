/*
 * Implements the JSON wire format with Newtonsoft.Json: responses stream through a JsonTextReader
 * into one shared JsonSerializer with default settings, while request bodies are built as a string
 * with JsonConvert's defaults.
 */
using RentaZo.HttpApiClient.Abstractions;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace RentaZo.HttpApiClient
{
    public abstract class JsonApiClient : AbstractApiClient
    {
        private readonly JsonSerializer serializer = new JsonSerializer();

        protected JsonApiClient(IHttpClientFactory httpClientFactory, ILoggerFactory loggerFactory)
            : base(httpClientFactory, loggerFactory)
        {
        }

        protected override T Deserialize<T>(Stream stream)
        {
            // Disposing the reader also closes the response stream, before
            // DeserializeFromStreamAsync disposes it again.
            using var streamReader = new StreamReader(stream);
            using var jsonReader = new JsonTextReader(streamReader);
            return this.serializer.Deserialize<T>(jsonReader);
        }

        protected override HttpContent Serialize(object obj)
        {
            // A null body serializes to the JSON literal null rather than to empty content;
            // StringContent labels it application/json with a utf-8 charset.
            var json = JsonConvert.SerializeObject(obj);
            return new StringContent(json, Encoding.UTF8, "application/json");
        }
    }
}
