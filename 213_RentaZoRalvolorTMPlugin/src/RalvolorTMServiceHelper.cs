/*
 * Builds and sends the plugin's HTTP GET requests to the remote service: a credential check and a
 * translation-memory query, both composed from RalvolorTMSettings with each free-text value
 * URL-escaped. Responses are read as JSON text, and the query result is wrapped in a
 * RalvolorResponse for the session to turn into hits. A small table decides which host language
 * codes count as supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;

using RentaZo.Addins.Common.Utils;

namespace RentaZo.RalvolorTMPlugin
{
    static class RalvolorTMServiceHelper
    {
        /// <summary>
        /// Only the keys are consulted here; the default string comparer is case-sensitive, so a
        /// code must match a key exactly to count as supported.
        /// </summary>
        static private Dictionary<string, string> codeMapping = new Dictionary<string, string>()
        {
            {"zho-CN", "zh-CN"},
            {"eng", "en-US"}
        };
        public static bool IsLangSupported(string rentaZoLangCode)
        {
            return codeMapping.ContainsKey(rentaZoLangCode);
        }
        /// <summary>
        /// Returns true only when the service reports error_code "0". Network or parse failures
        /// propagate as exceptions. The user name and client id are escaped before being appended.
        /// </summary>
        public static bool LoginCore(string userName,string clientId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(RalvolorTMSettings.Instance.ServiceUrl + "clientIdVerify?");
            sb.Append("user_name=");
            sb.Append(Uri.EscapeDataString(userName ?? string.Empty));
            sb.Append("&client_id=");
            sb.Append(Uri.EscapeDataString(clientId ?? string.Empty));
            sb.Append("&de=rentaZo");
            string result=null;
            HttpWebRequest request=(HttpWebRequest)WebRequest.Create(sb.ToString());
            // 30000 ms gives a 30-second limit; when it passes, GetResponse throws a WebException
            // with status Timeout.
            request.Timeout = 30000;
            // A null Proxy makes the request go direct instead of through a system proxy.
            request.Proxy = (WebProxy)null;
            using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
            {
                result = reader.ReadToEnd();
            }
            JSONObject joResult=(JSONObject)JSON.ParseJSON(result);
            string error_code = joResult.GetAsString("error_code").ToString();
            string error_msg=joResult.GetAsString("error_msg");
            // Any error_code other than "0" yields false.
            if (error_code.Equals("0"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static RalvolorResponse LookupInRalvolor(string textToTranslate)
        {
            // Sends the query built by createQueryURL; HTTP errors, and a body that is not a JSON
            // object, surface as exceptions that the session turns into plugin errors.
            var request = WebRequest.Create(createQueryURL(textToTranslate));
            using (var response = request.GetResponse())
            {
                using (var stream = response.GetResponseStream())
                {
                    string stringToParse = new StreamReader(stream).ReadToEnd();
                    JSONValue parsedResult = (JSONValue)JSON.ParseJSON(stringToParse);
                    return new RalvolorResponse((JSONObject)parsedResult);
                }
            }
        }

        public static string createQueryURL(string textToTranslate)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(RalvolorTMSettings.Instance.ServiceUrl + "translate?");
            sb.Append("text=");
            sb.Append(Uri.EscapeDataString(textToTranslate ?? string.Empty));
            sb.Append("&gls_num=");
            sb.Append(RalvolorTMSettings.Instance.GlsNum);
            sb.Append("&client_id=");
            sb.Append(Uri.EscapeDataString(RalvolorTMSettings.Instance.ClientID ?? string.Empty));
            sb.Append("&user_name=");
            sb.Append(Uri.EscapeDataString(RalvolorTMSettings.Instance.UserName ?? string.Empty));
            sb.Append("&fuzzy_threshold=");
            // The setting is a percentage and the service takes a fraction: Fuzzy 75 becomes 0.75.
            // Invariant culture keeps the dot separator, so a machine using a comma-decimal locale
            // still sends 0.75 rather than 0,75.
            sb.Append((((double)RalvolorTMSettings.Instance.Fuzzy) / 100).ToString(System.Globalization.CultureInfo.InvariantCulture));
            sb.Append("&tu_num=");
            sb.Append(RalvolorTMSettings.Instance.TmNum);
            sb.Append("&de=rentaZo");
            return sb.ToString();
        }
    }
}
