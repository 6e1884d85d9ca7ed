using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RentaZo.MTInterfaces;

namespace RentaZo.WelvoTia
{
    /// <summary>
    /// Client of the WelvoTia service (not in the first commit; written from the options form and the director): client
    /// profiles and aliases, an engine's state ("offline", "initialising", "running", "terminating"), launching and
    /// shutting it down, and translating with it. The API token goes as a bearer token; answers are JSON; a refusal comes
    /// as a <see cref="WebException"/> with the service's status code.
    /// </summary>
    public static class WelvoTiaPluginServiceHelper
    {
        private const string DefaultServiceUrl = "https://api.welvotia.example/v1/";

        /// <summary>The service's address (the plug-in's ServiceUrl setting, handed on by the director); empty: the service's own.</summary>
        public static string ServiceUrl { get; set; }

        public static bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            var options = new WelvoTiaPluginOptions(args.PluginSettings);
            return options.PluginIsConfigured && options.FindLanguagePair(args.SourceLangCode, args.TargetLangCode) != null;
        }

        public static List<ClientProfileInfo> GetClientProfileList(string apiToken)
        {
            return Send(apiToken, "GET", "profiles", null).Select(p => new ClientProfileInfo
            {
                Name = (string)p["name"],
                LanguagePair = new ClientLanguagePairInfo { Source = (string)p["source"], Target = (string)p["target"], ProfileName = (string)p["name"] }
            }).ToList();
        }

        public static List<ClientAliasInfo> GetClientAliasList(string apiToken)
        {
            return Send(apiToken, "GET", "aliases", null).Select(a => new ClientAliasInfo
            {
                AliasName = (string)a["alias"],
                LanguagePairs = a["profiles"].Select(p => new ClientLanguagePairInfo { Source = (string)p["source"], Target = (string)p["target"], ProfileName = (string)p["name"] }).ToList()
            }).ToList();
        }

        public static string GetApiStatus(string apiToken, string profile)
        {
            return (string)Send(apiToken, "GET", "profiles/" + Uri.EscapeDataString(profile) + "/status", null);
        }

        /// <summary>The state of each profile of the alias, in the alias's order.</summary>
        public static List<string> GetApiStatusAlias(string apiToken, string alias)
        {
            return Send(apiToken, "GET", "aliases/" + Uri.EscapeDataString(alias) + "/status", null).Select(s => (string)s).ToList();
        }

        public static bool LaunchApi(string apiToken, string profile, ref string result)
        {
            return Switch(apiToken, profile, "launch", ref result);
        }

        public static bool ShutdownApi(string apiToken, string profile, ref string result)
        {
            return Switch(apiToken, profile, "shutdown", ref result);
        }

        /// <summary>The texts translated by the profile's engine, in order.</summary>
        public static string[] Translate(string apiToken, string profile, string source, string target, string[] texts)
        {
            return Send(apiToken, "POST", "profiles/" + Uri.EscapeDataString(profile) + "/translate",
                new JObject { ["source"] = source, ["target"] = target, ["texts"] = new JArray(texts) }).Select(t => (string)t).ToArray();
        }

        /// <summary>True when the service took the request; result: the engine's new state, or the service's message.</summary>
        private static bool Switch(string apiToken, string profile, string action, ref string result)
        {
            try
            {
                result = (string)Send(apiToken, "POST", "profiles/" + Uri.EscapeDataString(profile) + "/" + action, new JObject());
                return true;
            }
            catch (WebException e) when (e.Response != null)
            {
                result = e.Message;
                return false;
            }
        }

        private static JToken Send(string apiToken, string method, string path, JObject body)
        {
            var baseUrl = string.IsNullOrEmpty(ServiceUrl) ? DefaultServiceUrl : ServiceUrl;
            var request = (HttpWebRequest)WebRequest.Create(baseUrl.TrimEnd('/') + "/" + path);
            request.Method = method;
            request.Headers[HttpRequestHeader.Authorization] = "Bearer " + apiToken;
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                request.ContentType = "application/json";
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return JToken.Parse(reader.ReadToEnd());
        }
    }
}
