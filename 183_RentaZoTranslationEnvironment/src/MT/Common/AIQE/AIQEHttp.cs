using System;
using System.IO;
using System.Net;
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE
{
    /// <summary>
    /// The one call of the estimation services (QuavaFen, Taus): POST the body as JSON and give back the response
    /// body; an error response becomes the provider's exception, from its HTTP status and body.
    /// </summary>
    internal static class AIQEHttp
    {
        internal static string PostJson(string url, Action<HttpWebRequest> auth, object body, Func<HttpStatusCode, string, Exception> onError)
        {
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";
            auth(httpWebRequest);
            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                streamWriter.Write(JsonConvert.SerializeObject(body));
            }

            try
            {
                using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    return streamReader.ReadToEnd();
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse errorResponse)
            {
                using (var streamReader = new StreamReader(errorResponse.GetResponseStream()))
                    throw onError(errorResponse.StatusCode, streamReader.ReadToEnd());
            }
        }
    }
}
