using System;
using System.Net;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using Newtonsoft.Json.Linq;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.QuavaFen
{
    /// <summary>
    /// Asks the QuavaFen estimation service (the settings' URL, else the provider's default) for the quality score of a
    /// translation with the settings' model (QuavaFenModels); the key travels as a bearer token.
    /// </summary>
    public static class QuavaFenCommunication
    {
        public static double GetQuavaFenQEValue(string srcText, string trgText, string srcLangCode, string trgLangCode, AIQEProviderSettings settings)
        {
            var request = new
            {
                source = srcText,
                target = trgText,
                source_language = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(srcLangCode),
                target_language = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(trgLangCode),
                model = settings.Model ?? QuavaFenModels.FenneVia
            };

            string url = String.IsNullOrEmpty(settings.Url) ? AIQEProviderManager.GetAIQEProvidersDefaultURL(AIQEProviders.QuavaFen) : settings.Url;
            string response = AIQEHttp.PostJson(url, r => r.Headers[HttpRequestHeader.Authorization] = "Bearer " + settings.ApiKey, request,
                (status, body) => new QuavaFenException(status, body));
            return JObject.Parse(response).Value<double?>("score") ?? 0;
        }
    }
}
