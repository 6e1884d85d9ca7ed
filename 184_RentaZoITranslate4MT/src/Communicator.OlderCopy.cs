/*
 * Talks to the remote translation API over HTTP GET. Each request is built as a query string
 * holding the API key and parameters, then sent through one shared helper that returns 0, an HTTP
 * status code or -1. GetServiceInfo makes two requests in order, languages then providers, and
 * fills a RespServiceInfo only if both succeed and parse; it reports failures through its return
 * code and an error string. Translate instead throws an MTException carrying two messages, one
 * built with a null culture and one in English. Known HTTP status codes are mapped to resource
 * names for a localized message, while other failures keep the raw exception text.
 */
namespace RentaZo.ITranslate4MT {
	using System;
	using System.Collections.Generic;
	using System.IO;
    using System.Net;
    using Bridarix.Utils;
    using Bridarix.Utils.Multilingual.DateTimes;
    using Bridarix.Utils.Net;
    using Bridarix.Utils.Net.Proxy;
    using RentaZo.Common;
    using RentaZo.MTInterfaces;

    internal static class Communicator {
        private static string url = "https://itranslate4.eu/api/";
        private static string funGetLanguages = "GetLanguages?";
        private static string funGetProviders = "GetProviders?";
        private static string funTranslate = "Translate?";

        private static string paramAuth = "auth=";
        private static string paramSrc = "src=";
        private static string paramTrg = "trg=";
        private static string paramDat = "dat=";
        /// <summary>
        /// Per-request timeout in seconds; doQuery multiplies it by 1000 because
        /// HttpWebRequest.Timeout is in milliseconds, so 20 becomes 20000.
        /// </summary>
        private const int timeoutSec = 20;

        /// <summary>
        /// These are the five status codes that getCodeResName maps to resource names; any other
        /// status returned by doQuery keeps the raw exception message.
        /// </summary>
        public const int errBadRequest = 400;
        public const int errForbidden = 403;
        public const int errTimeout = 408;
        public const int errInternalError = 500;
        public const int errServiceUnavailable = 503;

        /// <summary>
        /// Returns 0 on success, -1 when a request failed without an HTTP response or a response
        /// could not be parsed, and otherwise the HTTP status code. respServiceInfo stays null
        /// unless both requests and both parses succeed, so callers must check the return value
        /// first.
        /// </summary>
        public static int GetServiceInfo(string apiKey, out RespServiceInfo respServiceInfo, out string errStr) {
            RespServiceInfo rsi = new RespServiceInfo();
            respServiceInfo = null;
            errStr = null;

            // With key K the request is the base address followed by GetLanguages?auth= and K
            // encoded for a query string; no other parameters are sent.
            string queryString = url + funGetLanguages + paramAuth;
            queryString += HttpUtility.UrlEncode(apiKey);

            string respString;
            int result = doQuery(queryString, out respString, out errStr);
            if (result != 0) {
                // HTTP errors
                string respMessage = getCodeResName(result);
                // For -1 or a status outside the five mapped codes there is no resource name, so
                // errStr keeps the exception message set by doQuery.
                if (respMessage != null) {
                    errStr = RentaZoResourceManager.Instance.GetTrickyString(respMessage, null);
                }
                return result;
            }

            try {
                // Parse the server response
                JSONObject jsonResp = (JSONObject)JSON.ParseJSON(respString);
                JSONArray jsonSrc = (JSONArray)jsonResp.Pairs["src"];
                foreach (JSONValue val in jsonSrc.Values) {
                    rsi.SrcLangCodes.Add(val.ToString());
                }
                JSONArray jsonTrg = (JSONArray)jsonResp.Pairs["trg"];
                foreach (JSONValue val in jsonTrg.Values) {
                    rsi.TrgLangCodes.Add(val.ToString());
                }
            } catch (Exception) {
                errStr = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.FailedToParseResponse", null);
                return -1;
            }

            // get the list of supported providers
            queryString = url + funGetProviders + paramAuth;
            queryString += HttpUtility.UrlEncode(apiKey);

            // This request is only reached after the language lists parsed, and a failure here
            // discards them too, because respServiceInfo is assigned only at the end.
            result = doQuery(queryString, out respString, out errStr);
            if (result != 0) {
                // HTTP errors
                string respMessage = getCodeResName(result);
                if (respMessage != null) {
                    errStr = RentaZoResourceManager.Instance.GetTrickyString(respMessage, null);
                }
                return result;
            }

            try {
                // Parse the server response
                JSONObject jsonResp = (JSONObject)JSON.ParseJSON(respString);
                // Every top-level key/value pair of the providers object becomes one entry, key
                // first.
                foreach (KeyValuePair<string, JSONValue> pair in jsonResp.Pairs) {
                    rsi.ProviderNames.Add(new StringPair(pair.Key, pair.Value.ToString()));
                }
            } catch (Exception) {
                errStr = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.FailedToParseResponse", null);
                return -1;
            }

            respServiceInfo = rsi;
            return 0;
        }

        /// <summary>
        /// Unlike GetServiceInfo, this reads the API key from the settings singleton and signals
        /// every failure by throwing MTException rather than through a return value.
        /// </summary>
        public static RespTranslate Translate(string srcCode, string trgCode, string text) {
            string queryString = url + funTranslate + paramAuth;
            queryString += HttpUtility.UrlEncode(ITranslate4Settings.Instance.APIKey);
            // For codes en and de and text Hello the query ends in auth=K&src=en&trg=de&dat=Hello;
            // the ampersands are added here because auth is always the first parameter.
            queryString += "&" + paramSrc + HttpUtility.UrlEncode(srcCode);
            queryString += "&" + paramTrg + HttpUtility.UrlEncode(trgCode);
            queryString += "&" + paramDat + HttpUtility.UrlEncode(text);

            string respString;
            string errDetails;
            int result = doQuery(queryString, out respString, out errDetails);
            if (result != 0) {
                // HTTP errors
                string respMessage = getCodeResName(result);
                if (respMessage != null) {
                    errDetails = RentaZoResourceManager.Instance.GetTrickyString(respMessage, null);
                }

                // Both messages use the same resources, one with a null culture and one with the
                // English culture, each with the error details inserted by string.Format and
                // prefixed by the bracketed friendly name.
                string friendlyName = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.Communication", null);
                friendlyName = string.Format(friendlyName, errDetails);
                friendlyName = "[" + RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName", null) + "] " + friendlyName;

                string englishEx = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.Communication", RentaZoResourceManager.EnglishCulture);
                englishEx = string.Format(englishEx, errDetails);
                englishEx = "[" + RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName", RentaZoResourceManager.EnglishCulture) + "] " + englishEx;
                throw new MTException(friendlyName, englishEx, null);
            }

            try {
                RespTranslate respTrans = new RespTranslate();
                JSONObject jsonResp = (JSONObject)JSON.ParseJSON(respString);
                JSONArray jsonDat = (JSONArray)jsonResp.Pairs["dat"];
                // Each element of dat may carry text, err or both. Each kind adds its rid to a
                // parallel list, so Translations[i] belongs to TransRouteIds[i] and Errors[i] to
                // ErrRouteIds[i]. An element with neither is skipped.
                foreach (JSONValue val in jsonDat.Values) {
                    JSONObject jsonTransData = (JSONObject)val;
                    if (jsonTransData.Pairs.ContainsKey("text")) {
                        respTrans.Translations.Add(jsonTransData.Pairs["text"].ToString());
                        respTrans.TransRouteIds.Add(jsonTransData.Pairs["rid"].ToString());
                    }
                    if (jsonTransData.Pairs.ContainsKey("err")) {
                        respTrans.Errors.Add(jsonTransData.Pairs["err"].ToString());
                        respTrans.ErrRouteIds.Add(jsonTransData.Pairs["rid"].ToString());
                    }                    
                }
                return respTrans;
            } catch (Exception) {
                errDetails = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.FailedToParseResponse", null);
                errDetails = "[" + RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName", null) + "] " + errDetails;

                string englishEx = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.FailedToParseResponse", RentaZoResourceManager.EnglishCulture);
                englishEx = "[" + RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName", RentaZoResourceManager.EnglishCulture) + "] " + englishEx;
                throw new MTException(errDetails, englishEx, null);
            }
        }

        // returns rentaZo resource name for the HTTP error code
        private static string getCodeResName(int httpCode) {
            // For example 403 yields the 403 resource name, while 404 or -1 yields null and the
            // caller keeps its existing error text.
            switch (httpCode) {
                case errBadRequest:
                    return "ITranslate4MT.HttpError.400";
                case errForbidden:
                    return "ITranslate4MT.HttpError.403";
                case errTimeout:
                    return "ITranslate4MT.HttpError.408";
                case errInternalError:
                    return "ITranslate4MT.HttpError.500";
                case errServiceUnavailable:
                    return "ITranslate4MT.HttpError.503";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Performs one GET and returns 0 with the body in responseString. It returns the HTTP
        /// status code when the server answered with an error response, or -1 for any other
        /// failure, and errorDetails holds the exception message in both error cases.
        /// responseString is null whenever the result is not 0.
        /// </summary>
        private static int doQuery(string queryString, out string responseString, out string errorDetails) {
            System.Net.HttpWebRequest req = null;
            System.Net.WebResponse resp = null;
            Stream stream = null;
            StreamReader reader = null;

            responseString = null;
            errorDetails = null;

            try {
                req = System.Net.WebRequest.Create(queryString) as System.Net.HttpWebRequest;
                // A null Proxy sends the request directly, ignoring any system or default proxy
                // setting.
                req.Proxy = null;
                req.Timeout = timeoutSec * 1000; // ms
                // Turns off the Expect: 100-continue behaviour on the service point for this host.
                req.ServicePoint.Expect100Continue = false;
                resp = req.GetResponse();
                Log.WriteVerbose(ProxyHelper.GetLogForWebRequest(req));
                stream = resp.GetResponseStream();
                reader = new StreamReader(stream);

                responseString = reader.ReadToEnd();
            } catch (System.Net.WebException wex) {
                Log.WriteError(ProxyHelper.GetLogForWebRequestError(req, wex));

                errorDetails = wex.Message;
                // Only a WebException carrying an HTTP response yields a status code; timeouts and
                // connection failures have no such response and return -1. The error response is
                // closed here because the finally block closes only resp, which is still null when
                // GetResponse throws.
                if (wex.Response is System.Net.HttpWebResponse) {
                    System.Net.HttpStatusCode httpStatus = ((System.Net.HttpWebResponse)wex.Response).StatusCode;
                    wex.Response.Close();
                    return (int)httpStatus;
                }
                return -1;
            } catch (Exception ex) {
                errorDetails = ex.Message;
                return -1;
            } finally {
                if (resp != null) resp.Close();
                if (stream != null) stream.Close();
            }

            return 0;
        }
    }
}
