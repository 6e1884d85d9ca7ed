/*
 * Builds a single-row scoring request to the ModelFront service and reads back the scored row.
 * CreateModelFrontRequest puts the source text and translation in the JSON body, converts the
 * three-letter language codes to two-letter ones and places them and the API key in the query
 * string. GetModelFrontResponse must then be called on the same request object to send it and
 * deserialize the first result row. The body is fully written and its stream closed before the
 * request is returned.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.ModelFront
{
    public static class ModelFrontCommunication
    {
        public static HttpWebRequest CreateModelFrontRequest(string srcText, string trgText, string srcLangCode, string trgLangCode, string url, string apiKey)
        {
            // This is a process-wide ServicePointManager setting, so it also turns off the Expect:
            // 100-continue handshake for every later HTTP request in the application.
            ServicePointManager.Expect100Continue = false;
            RequestRow row = new RequestRow
            {
                Original = srcText,
                Translation = trgText,
            };

            ModelFrontRequest requestModel = new ModelFrontRequest
            {
                Rows = new[] { row }
            };

            var srcLang = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(srcLangCode);
            var trgLang = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(trgLangCode);
            
            // A null or empty URL falls back to the provider's default endpoint. An explicit URL
            // is used exactly as given.
            if(String.IsNullOrEmpty(url))
            {
                url = AIQEProviderManager.GetAIQEProvidersDefaultURL(AIQEProviders.ModelFront);
            }

            var finalUrl = url + $"?sl={srcLang}&tl={trgLang}&token={apiKey}";

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(finalUrl);
            httpWebRequest.Method = "POST";

            // Disposing the writer closes the request stream, and that has to happen before
            // GetResponse is called on the request.
            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                streamWriter.Write(JsonConvert.SerializeObject(requestModel));
            }

            return httpWebRequest;
        }

        public static Row GetModelFrontResponse(HttpWebRequest request)
        {
            // HTTP and network errors from GetResponse occur outside the try block, so they reach
            // the caller as the original WebException.
            using (var httpResponse = (HttpWebResponse)request.GetResponse())
            {
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    try
                    {
                        var response = streamReader.ReadToEnd();
                        var modelFrontResponse = JsonConvert.DeserializeObject<ModelFrontResponse>(response);
                        // The result is null when the body deserializes to null, has no rows array
                        // or has an empty one. Otherwise it is the first row.
                        return modelFrontResponse?.Rows?.Length > 0 ? modelFrontResponse.Rows.FirstOrDefault() : null;
                    }
                    catch(Exception ex)
                    {
                        // Only the message of a read or parse failure is carried over. The
                        // original exception type and stack trace are not.
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
    }
}
