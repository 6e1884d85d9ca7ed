/*
 * Builds query-string URLs for the translation service's REST API, sends them as HTTP requests
 * through doQuery and parses the JSON replies into RespServiceInfo or RespTranslate. Each request
 * starts from the configured service address or the built-in default, then a function name ending
 * in "?", then the API key as the auth parameter, with any further parameters joined by "&".
 * doQuery returns 0 on success, an HTTP status code when the server answered with an error, or -1
 * for any other failure. getCodeResName turns five known status codes into resource names for
 * localized messages. GetServiceInfo reports failure through its return code and error text, while
 * Translate throws MTException carrying both a localized and an English message.
 */
using System;
using System.Net;
using System.IO;
using System.Collections.Generic;

using Bridarix.Utils;
using Bridarix.Utils.Net.Proxy;
using RentaZo.Common;
using RentaZo.MTInterfaces;
using JSON = RentaZo.Addins.Common.Utils.JSON;
using JSONObject = RentaZo.Addins.Common.Utils.JSONObject;
using JSONArray = RentaZo.Addins.Common.Utils.JSONArray;
using JSONValue = RentaZo.Addins.Common.Utils.JSONValue;

namespace RentaZo.ITranslate4MT
{
    /// <summary>
    /// Wrapper class that communicates over the Internet with the iTranslate4.eu REST API.
    /// </summary>
    internal static class Communicator
    {
        /// <summary>
        /// Seconds; doQuery multiplies by 1000 because HttpWebRequest.Timeout is in milliseconds.
        /// </summary>
        private const int timeoutSec = 20;

        ////

        private static string url => ITranslate4Settings.Instance.ServiceUrl ?? "https://itranslate4.eu/api/";

        /// <summary>
        /// Function names carry their own "?" so the auth parameter can follow directly, giving the
        /// service address, then for example GetLanguages?auth=, then the URL-encoded key.
        /// </summary>
        private static string funGetLanguages = "GetLanguages?";
        private static string funGetProviders = "GetProviders?";
        private static string funTranslate    = "Translate?";

        /// <summary>
        /// Each prefix already ends in "=" so an encoded value can follow it directly; auth always
        /// comes first, and the other parameters are preceded by "&amp;".
        /// </summary>
        private static string paramAuth = "auth=";
        private static string paramSrc  = "src=";
        private static string paramTrg  = "trg=";
        private static string paramDat  = "dat=";

        /// <summary>
        /// HTTP status codes that doQuery can return and getCodeResName maps to message resources;
        /// they are public so callers can compare a returned code against them.
        /// </summary>
        public const int errBadRequest         = 400;
        public const int errForbidden          = 403;
        public const int errTimeout            = 408;
        public const int errInternalError      = 500;
        public const int errServiceUnavailable = 503;

        ////

        public static int GetServiceInfo(string apiKey, out RespServiceInfo respServiceInfo, out string errStr)
        {
            // Results are gathered in this local object and assigned to respServiceInfo only after
            // both requests and both parses succeed, so a caller gets null on every failure path.
            RespServiceInfo rsInfo = new RespServiceInfo();
            respServiceInfo = null;
            errStr = null;

            // The key is URL-encoded so characters such as "&" or "=" inside it cannot split the
            // query string.
            string qString = url + funGetLanguages + paramAuth;
            qString += HttpUtility.UrlEncode(apiKey);

            string respStr;
            int result = doQuery(qString, out respStr, out errStr);
            if(result != 0)
            {
                // For one of the five known status codes, the localized message replaces the
                // exception text that doQuery put into errStr; for -1 or any other code, errStr
                // keeps that text and the code is returned unchanged.
                string resName = getCodeResName(result);
                if(resName != null)
                    errStr = RentaZoResourceManager.Instance.GetTrickyString(resName);

                return result;
            }

            // Got language codes. Now parse them.
            JSONObject respJObj;
            // The reply must be a JSON object with "src" and "trg" arrays; malformed JSON, a
            // missing key or a value of another type throws, and any such exception becomes a
            // parse-failure message with -1.
            try
            {
                respJObj = (JSONObject)JSON.ParseJSON(respStr);

                // Elements are stored through ToString() in the order the service sent them;
                // duplicates are kept.
                JSONArray srcLangCodes = (JSONArray)respJObj.Pairs["src"];
                foreach(JSONValue val in srcLangCodes.Values)
                    rsInfo.SrcLangCodes.Add(val.ToString());

                JSONArray trgLangCodes = (JSONArray)respJObj.Pairs["trg"];
                foreach(JSONValue val in trgLangCodes.Values)
                    rsInfo.TrgLangCodes.Add(val.ToString());
            }
            catch(Exception)
            {
                errStr = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.FailedToParseResponse");
                return -1;
            }

            // And now provider names.
            qString = url + funGetProviders + paramAuth;
            qString += HttpUtility.UrlEncode(apiKey);

            // A failure here returns after the language lists were parsed but before
            // respServiceInfo is set, so the caller keeps none of them.
            result = doQuery(qString, out respStr, out errStr);
            if(result != 0)
            {
                string resName = getCodeResName(result);
                if(resName != null)
                    errStr = RentaZoResourceManager.Instance.GetTrickyString(resName);

                return result;
            }

            // Got providers. Now parse them.
            try
            {
                // The providers reply is a JSON object whose keys are provider ids; each key and
                // its value become a StringPair, which ITranslate4Settings.GetProviderName later
                // searches by key.
                JSONObject providers = (JSONObject)JSON.ParseJSON(respStr);
                foreach(KeyValuePair<string, JSONValue> pair in providers.Pairs)
                    rsInfo.ProviderNames.Add(new StringPair(pair.Key, pair.Value.ToString()));
            }
            catch(Exception)
            {
                errStr = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.FailedToParseResponse");
                return -1;
            }

            // That's it, providers were our last REST call.
            respServiceInfo = rsInfo;
            return 0;
        }

        /// <summary>
        /// Uses the API key stored in the settings rather than a passed-in key; for source "de",
        /// target "en" and some text, the query becomes
        /// Translate?auth=KEY&amp;src=de&amp;trg=en&amp;dat= followed by the encoded text.
        /// </summary>
        public static RespTranslate Translate(string srcCode, string trgCode, string text)
        {
            string qString = url + funTranslate + paramAuth;
            qString += HttpUtility.UrlEncode(ITranslate4Settings.Instance.APIKey);

            qString += "&" + paramSrc + HttpUtility.UrlEncode(srcCode);
            qString += "&" + paramTrg + HttpUtility.UrlEncode(trgCode);
            qString += "&" + paramDat + HttpUtility.UrlEncode(text);

            string respStr;
            string errStrJustCommunication;
            int result = doQuery(qString, out respStr, out errStrJustCommunication);
            if(result != 0)
            {
                string resName = getCodeResName(result);
                if(resName != null)
                    errStrJustCommunication = RentaZoResourceManager.Instance.GetTrickyString(resName);

                // A "total" error occured. Throw MTException.
                string errStr;
                // The Communication resource is used as a format string with the low-level message
                // as its argument, and the friendly name is prefixed in brackets; the same text is
                // then built with English resources so MTException carries both versions.
                errStr  = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.Communication");
                errStr  = String.Format(errStr, errStrJustCommunication);
                errStr = "[" + RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName") + "] " + errStr;

                string errStrEn;
                errStrEn  = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.Communication", RentaZoResourceManager.EnglishCulture);
                errStrEn  = String.Format(errStrEn, errStrJustCommunication);
                errStrEn = "[" + RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName", RentaZoResourceManager.EnglishCulture) + "] " + errStrEn;

                throw new MTException(errStr, errStrEn);
            }

            // Any exception while parsing, such as a missing "dat" or "rid" key or a failed cast,
            // is turned into an MTException below.
            try
            {
                RespTranslate translate = new RespTranslate();

                JSONObject respObj = (JSONObject)JSON.ParseJSON(respStr);
                // Each entry of the dat array may carry "text", "err" or both; each hit adds to
                // the matching list together with its "rid", which keeps Translations with
                // TransRouteIds and Errors with ErrRouteIds aligned by index.
                JSONArray respArr = (JSONArray)respObj.Pairs["dat"];
                foreach(JSONValue respVal in respArr.Values)
                {
                    JSONObject respEntry = (JSONObject)respVal;
                    if(respEntry.Pairs.ContainsKey("text"))
                    {
                        // This entry stands for a translation.
                        translate.Translations.Add(respEntry.Pairs["text"].ToString());
                        translate.TransRouteIds.Add(respEntry.Pairs["rid"].ToString());
                    }
                    if(respEntry.Pairs.ContainsKey("err"))
                    {
                        // Service returned an error.
                        translate.Errors.Add(respEntry.Pairs["err"].ToString());
                        translate.ErrRouteIds.Add(respEntry.Pairs["rid"].ToString());
                    }
                }

                return translate;
            }
            catch(Exception)
            {
                errStrJustCommunication = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.FailedToParseResponse");

                // A "total" error occured. Throw MTException.
                string errStr;
                // Unlike the communication case, the parse-failure text gets no details from the
                // exception; only the bracketed friendly name is added.
                errStr = "[" + RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName") + "] " + errStrJustCommunication;

                string errStrEn;
                errStrEn = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.FailedToParseResponse", RentaZoResourceManager.EnglishCulture);
                errStrEn = "[" + RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName", RentaZoResourceManager.EnglishCulture) + "] " + errStrEn;

                throw new MTException(errStr, errStrEn);
            }
        }

        /// <summary>
        /// Maps 400, 403, 408, 500 and 503 to resource names; for example, 403 gives
        /// "ITranslate4MT.HttpError.403". Any other value, including -1, gives null so callers keep
        /// doQuery's own message.
        /// </summary>
        private static string getCodeResName(int httpCode)
        {
            if(httpCode == errBadRequest)
                return "ITranslate4MT.HttpError.400";
            else if(httpCode == errForbidden)
                return "ITranslate4MT.HttpError.403";
            else if(httpCode == errTimeout)
                return "ITranslate4MT.HttpError.408";
            else if(httpCode == errInternalError)
                return "ITranslate4MT.HttpError.500";
            else if(httpCode == errServiceUnavailable)
                return "ITranslate4MT.HttpError.503";
            else
                return null;
        }

        /// <summary>
        /// Sends the URL and reads the whole body as text. It returns 0 with responseString set;
        /// the numeric status code for a WebException carrying an HTTP response, e.g. 503; and -1
        /// otherwise. On failure, errorDetails holds the exception message; on success it stays
        /// null.
        /// </summary>
        private static int doQuery(string queryString, out string responseString, out string errorDetails)
        {
            HttpWebRequest request   = null;
            WebResponse    response  = null;
            Stream         respone   = null;
            StreamReader   readerStr = null;

            responseString = null;
            errorDetails = null;

            try
            {
                // Send the request.
                request = WebRequest.Create(queryString) as HttpWebRequest;
                // A null Proxy makes the request go straight to the server without any proxy.
                request.Proxy = null;
                request.Timeout = timeoutSec * 1000;
                // With Expect100Continue off, the request does not wait for a 100-Continue reply
                // before sending.
                request.ServicePoint.Expect100Continue = false;
                response = request.GetResponse();
                // Logging here only happens after GetResponse succeeded; failures are logged in
                // the catch block.
                Log.WriteVerbose(ProxyHelper.GetLogForWebRequest(request));

                respone   = response.GetResponseStream();
                readerStr = new StreamReader(respone);
                // A StreamReader built without an encoding decodes UTF-8 and switches if it
                // detects a byte-order mark.
                responseString = readerStr.ReadToEnd();
            }
            catch(WebException webEx)
            {
                Log.WriteError(ProxyHelper.GetLogForWebRequestError(request, webEx));
                errorDetails = webEx.Message;

                // If the response of the WebException is an HttpWebResponse,
                // its HttpStatusCode identifies the error. In that case we
                // return it instead of -1.
                if(webEx.Response is HttpWebResponse)
                {
                    // The error response is closed here because the finally block only closes a
                    // response obtained on success.
                    HttpStatusCode httpStatusCode = ((HttpWebResponse)webEx.Response).StatusCode;
                    webEx.Response.Close();
                    return (int)httpStatusCode;
                }

                return -1;
            }
            catch(Exception ex)
            {
                errorDetails = ex.Message;
                return -1;
            }
            finally
            {
                // The finally block runs on every path, including the early returns from the catch
                // blocks.
                if(response != null)
                    response.Close();
                if(respone != null)
                    respone.Close();
            }

            return 0;
        }
    }
}
