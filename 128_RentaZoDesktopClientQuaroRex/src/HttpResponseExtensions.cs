/*
 * Adds an extension that reads an HTTP response body stream and deserializes it as JSON into the
 * requested type with the caller's serializer, without first copying it to a string.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace RentaZo.Desktop.Client.QuaroRex 
{
    public static class HttpResponseExtensions
    {
        public static async Task<T> DeserializeJsonAsync<T>(this HttpResponseMessage response, JsonSerializer serializer) 
        {
            using var body = await response.Content.ReadAsStreamAsync();
            var streamReader = new System.IO.StreamReader(body);
            var jsonTextReader = new JsonTextReader(streamReader);

            var obj = serializer.Deserialize<T>(jsonTextReader);
            return obj;
        }
    }
}
