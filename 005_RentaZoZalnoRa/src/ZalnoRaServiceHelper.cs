// The plug-in's service client (in no part; written from the options form's login test and the calls of the TM plug-in
// on the same maker's service, 213): the account check (clientIdVerify) and the machine translation call (mt_translate),
// GET requests with the account in the query, JSON answers with "error_code" ("0": done) and "error_msg". The service is
// reached at its address or, with a proxy set in the options, at the proxy (IP and port), as the form's register link.
using System;
using System.IO;
using System.Net;
using System.Text;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;

namespace RentaZo.ZalnoRa
{
    static class ZalnoRaServiceHelper
    {
        private const string ServiceUrl = "https://api.ralvolor.com/v1/http/";

        public static bool Login(string userName, string clientId, string proxyIP, string proxyPort) =>
            call("clientIdVerify", proxyIP, proxyPort, "user_name", userName, "client_id", clientId).GetAsString("error_code") == "0";

        public static string Translate(ZalnoRaOptions options, string text, string srcLangCode, string trgLangCode)
        {
            JSONObject answer = call("mt_translate", options.GeneralSettings.ProxyIP, options.GeneralSettings.ProxyPort, "text", text,
                "from", ZalnoRaOptions.ServiceLanguageCodes[srcLangCode], "to", ZalnoRaOptions.ServiceLanguageCodes[trgLangCode],
                "user_name", options.SecureSettings.UserName, "client_id", options.SecureSettings.ClientID);
            if (answer.GetAsString("error_code") != "0")
                throw new MTException(answer.GetAsString("error_msg"), answer.GetAsString("error_msg"), null);
            return answer.GetAsString("tgt");
        }

        private static string baseUrl(string proxyIP, string proxyPort)
        {
            if (string.IsNullOrEmpty(proxyIP))
                return ServiceUrl;
            return "http://" + proxyIP + (string.IsNullOrEmpty(proxyPort) ? "" : ":" + proxyPort) + "/v1/http/";
        }

        private static JSONObject call(string name, string proxyIP, string proxyPort, params string[] query)
        {
            var url = new StringBuilder(baseUrl(proxyIP, proxyPort) + name + "?");
            for (int i = 0; i < query.Length; i += 2)
                url.Append(query[i]).Append('=').Append(Uri.EscapeDataString(query[i + 1] ?? "")).Append('&');
            url.Append("de=rentaZo");
            var request = (HttpWebRequest)WebRequest.Create(url.ToString());
            request.Timeout = 30000;
            using (var reader = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8))
                return (JSONObject)JSON.ParseJSON(reader.ReadToEnd());
        }
    }
}
