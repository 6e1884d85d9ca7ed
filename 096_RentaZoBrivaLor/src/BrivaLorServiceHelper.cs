/*
 * Builds GET requests to a remote translation web service and turns its JSON replies into .NET
 * values or MTException errors. Each public method fills an ordered list of name/value pairs.
 * createRequest moves the func pair into the query string and packs the other pairs into a JSON
 * object sent as the data parameter. makeRequest fetches and deserializes the reply, and Translate
 * also passes it through processResponse, which maps service error strings to localized messages.
 * Error texts come from LocalizationHelper, so its environment has to be set before any failure is
 * reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using RentaZo.MTInterfaces;

namespace RentaZo.BrivaLor
{
    class BrivaLorServiceHelper
    {
        private const string hostWebService = "https://api.norvivia.net/ws/";

        /// <summary>
        /// Returns the boolean the service sends back for the login call. The API key goes both
        /// into the JSON data and into the key query parameter.
        /// </summary>
        public static bool Login(string userName, string apiKey)
        {
            var list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("func", "login"));
            list.Add(new KeyValuePair<string, string>("name", userName));
            list.Add(new KeyValuePair<string, string>("key", apiKey));
            
            string requestUrl = createRequest(list, apiKey);
            bool result = makeRequest<bool>(requestUrl);
            
            return result;
        }

        public static List<string> ListSupportedLanguages(string userName, string apiKey)
        {
            var list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("func", "language"));
            list.Add(new KeyValuePair<string, string>("name", userName));
            list.Add(new KeyValuePair<string, string>("key", apiKey));
            list.Add(new KeyValuePair<string, string>("format", "1"));

            string requestUrl = createRequest(list, apiKey);
            List<string> result = makeRequest<List<string>>(requestUrl);
            // Sorts in place with the default string comparer, so the order follows the current
            // culture.
            result.Sort();
            return result;
        }

        public static List<string> ListSupportedLanguagePairs(string userName, string apiKey)
        {
            var list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("func", "pair_language"));
            list.Add(new KeyValuePair<string, string>("name", userName));
            list.Add(new KeyValuePair<string, string>("key", apiKey));
            list.Add(new KeyValuePair<string, string>("format", "1"));

            string requestUrl = createRequest(list, apiKey);
            List<string> result = makeRequest<List<string>>(requestUrl);
            result.Sort();
            return result;
        }

        /// <summary>
        /// Sends the key but no user name, with fixed mtsystem and context values. The reply is
        /// read as a BrivaLorResponse, and processResponse turns any error field in it into an
        /// exception.
        /// </summary>
        public static string Translate(string input, string srcLangCode, string trgLangCode, string apiKey)
        {
            var list = new List<KeyValuePair<string, string>>();

            list.Add(new KeyValuePair<string, string>("func", "translate"));
            list.Add(new KeyValuePair<string, string>("mtsystem", "apertium"));
            list.Add(new KeyValuePair<string, string>("context", "norvivia"));
            list.Add(new KeyValuePair<string, string>("src", srcLangCode));
            list.Add(new KeyValuePair<string, string>("trg", trgLangCode));
            list.Add(new KeyValuePair<string, string>("text", input));

            string requestUrl = createRequest(list, apiKey);
            BrivaLorResponse locationsResponse = makeRequest<BrivaLorResponse>(requestUrl);

            return processResponse(locationsResponse);
        }

        /// <summary>
        /// Makes one Translate request per input string, in order, so output index i matches input
        /// index i. An empty list makes no requests, and the first failure throws and discards the
        /// results gathered so far.
        /// </summary>
        public static List<string> BatchTranslate(List<string> input, string srcLangCode, string trgLangCode, string apiKey)
        {
            var result = new List<string>();

            foreach (var d in input)
            {
                result.Add(Translate(d, srcLangCode, trgLangCode, apiKey));
            }

            return result.ToList();
        }

        /// <summary>
        /// Example: the pairs func=login, name=u, key=k give the service address followed by
        /// ?key=k&amp;func=login&amp;data= and the URL-escaped form of {"name":"u","key":"k"}. Pair
        /// order is kept, a repeated key appears twice in the JSON, and a later func pair replaces
        /// an earlier one.
        /// </summary>
        private static string createRequest(List<KeyValuePair<string, string>> list, string apiKey)
        {
            string fName = "";
            var bodyList = new List<string>();

            foreach (var item in list)
            {
                string key = item.Key;
                if (key == "func")
                {
                    fName = item.Value;
                    continue;   
                }

                bodyList.Add("\"" + item.Key + "\":\"" + escapeJson(item.Value) + "\"");
            }

            string body = "{" + string.Join(",", bodyList.ToArray()) + "}";
            // The func value is appended without escaping, unlike key and data, so it must already
            // be URL-safe. A null apiKey becomes an empty key parameter.
            return hostWebService + "?key=" + Uri.EscapeDataString(apiKey ?? "") + "&func=" + fName + "&data=" + Uri.EscapeDataString(body);
        }

        /// <summary>
        /// Backslashes are escaped first, so the backslashes added for quotes and control
        /// characters are not doubled again. Null becomes an empty string, and other control
        /// characters pass through unchanged.
        /// </summary>
        private static string escapeJson(string value)
        {
            if (value == null)
                return "";
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
        }

        private static T makeRequest<T>(string requestUrl)
        {
            HttpWebResponse response = null;

            // OR-ing adds TLS 1.2 to the process-wide protocol set without removing protocols that
            // are already enabled. The change affects every later request in the process.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;

            try
            {
                HttpWebRequest request = WebRequest.Create(requestUrl) as HttpWebRequest;

                using (response = request.GetResponse() as HttpWebResponse)
                {
                    // HttpWebRequest throws WebException for error statuses itself, so this branch
                    // only sees non-200 replies that GetResponse returns normally.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        string message = LocalizationHelper.Instance.GetResourceString("NetworkError");
                        throw new MTException(string.Format(message, response.StatusCode.ToString() + " " + response.StatusDescription), string.Format("A network error occured ({0}).", response.StatusCode.ToString() + " " + response.StatusDescription), null);
                    }

                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
                    // ReadObject already yields an object of type T, which Convert.ChangeType
                    // hands back unchanged. A JSON null gives null when T is a reference type.
                    return (T)Convert.ChangeType(serializer.ReadObject(response.GetResponseStream()), typeof(T));
                }
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// A null reply is reported as an internal error. A non-empty error string is mapped to a
        /// resource key and thrown as MTException. Otherwise Text is returned, and it may itself be
        /// null.
        /// </summary>
        private static string processResponse(BrivaLorResponse locationsResponse)
        {
            if (locationsResponse == null)
                throw new MTException(LocalizationHelper.Instance.GetResourceString("InternalError"), "Internal error", null);

            if (!string.IsNullOrEmpty(locationsResponse.Error))
            {
                String errorKey;

                switch (locationsResponse.Error)
                {
                    case "Mandatory parameters were not specified":
                        errorKey = "MandatoryParametersWereNotSpecified";
                        break;

                    case "Invalid language code":
                        errorKey = "InvalidLanguageCode";
                        break;

                    case "Translator not available":
                        errorKey = "TranslatorNotAvailable";
                        break;

                    case "Internal error":
                        errorKey = "InternalError";
                        break;

                    // An error string that is not listed here surfaces as a plain Exception rather
                    // than MTException. BrivaLorSession then wraps it as a network error instead
                    // of rethrowing it.
                    default:
                        throw new Exception(string.Format("Unexpected case ({0}).", locationsResponse.Error));
                }

                throw new MTException(LocalizationHelper.Instance.GetResourceString(errorKey), locationsResponse.Error, null);
            }

            return locationsResponse.Text;
        }
    }
}
