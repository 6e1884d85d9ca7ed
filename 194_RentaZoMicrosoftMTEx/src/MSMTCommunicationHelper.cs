using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.MicrosoftMTEx
{
    /// <summary>
    /// The plug-in's calls of the Microsoft Translator Text API (version 3): language codes between the workbench and the
    /// service, and the translate call, sent to the custom endpoint of the settings or else the public endpoint.
    /// </summary>
    public static class MSMTCommunicationHelper
    {
        private const string PublicEndpoint = "https://api.cognitive.microsofttranslator.com";

        /// <summary>
        /// The languages the service translates, by the service's codes (Chinese by script).
        /// </summary>
        private static readonly string[] msLanguages =
        {
            "ar", "bg", "ca", "cs", "da", "de", "el", "en", "es", "et", "fi", "fr", "he", "hi", "hr", "hu", "id", "it", "ja", "ko",
            "lt", "lv", "ms", "nb", "nl", "pl", "pt", "ro", "ru", "sk", "sl", "sr", "sv", "th", "tr", "uk", "vi", "zh-Hans", "zh-Hant",
        };

        /// <summary>
        /// The service's languages by the workbench's two-letter codes.
        /// </summary>
        public static List<string> GetSupported2LetterMqLanguages()
        {
            return msLanguages.Select(c => Options.MSLangCodeToMQLangCodeMap.TryGetValue(c, out string mq) ? mq : c).ToList();
        }

        /// <summary>
        /// The service's code of a workbench (three-letter) language code.
        /// </summary>
        public static string GetMsCodeForMq3Letter(string mq3Letter)
        {
            string code = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(mq3Letter) ?? mq3Letter;
            return Options.MQLangCodeToMSLangCodeMap.TryGetValue(code, out string ms) ? ms : code;
        }

        /// <summary>
        /// Translates the texts in one request; the translations come back in the order of the texts.
        /// </summary>
        public static List<string> Translate(IList<string> texts, string srcMS, string trgMS, Options options)
        {
            string endpoint = string.IsNullOrEmpty(options.GeneralSettings.CustomEndpoint) ? PublicEndpoint : options.GeneralSettings.CustomEndpoint.TrimEnd('/');
            string query = "/translate?api-version=3.0&from=" + Uri.EscapeDataString(srcMS) + "&to=" + Uri.EscapeDataString(trgMS);
            if (!string.IsNullOrEmpty(options.GeneralSettings.CategoryID))
                query += "&category=" + Uri.EscapeDataString(options.GeneralSettings.CategoryID);
            var request = (HttpWebRequest)WebRequest.Create(endpoint + query);
            request.Method = "POST";
            request.ContentType = "application/json; charset=UTF-8";
            request.Headers.Add("Ocp-Apim-Subscription-Key", options.SecureSettings?.SubscriptionKey ?? string.Empty);
            if (!string.IsNullOrEmpty(options.GeneralSettings.Location))
                request.Headers.Add("Ocp-Apim-Subscription-Region", options.GeneralSettings.Location);
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(texts.Select(t => new { Text = t })));
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                var answers = JsonConvert.DeserializeObject<List<TranslationAnswer>>(reader.ReadToEnd());
                return answers.Select(a => a.translations.First().text).ToList();
            }
        }

        /// <summary>One element of the translate call's answer.</summary>
        private class TranslationAnswer
        {
            public List<TranslatedText> translations { get; set; }
        }
    }
}
