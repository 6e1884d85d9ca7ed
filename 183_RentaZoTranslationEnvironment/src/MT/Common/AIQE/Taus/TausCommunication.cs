using System;
using System.Net;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using Newtonsoft.Json;

namespace RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus
{
    /// <summary>
    /// Asks the TAUS estimation service (the settings' URL, else the provider's default) for the quality score of a
    /// translation: the pair and the metric (the settings' model, "uid" or "uid@version") as an EstimateRequest.
    /// </summary>
    public static class TausCommunication
    {
        public static double GetTausQEValue(string srcText, string trgText, string srcLangCode, string trgLangCode, AIQEProviderSettings settings)
        {
            string model = settings.Model ?? string.Empty;
            int at = model.IndexOf('@');
            var request = new EstimateRequest
            {
                Source = new Segment { Value = srcText, Language = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(srcLangCode) },
                Target = new Segment { Value = trgText, Language = LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(trgLangCode) },
                Metric = new MetricRequest { Uid = at < 0 ? model : model.Substring(0, at), Version = at < 0 ? null : model.Substring(at + 1) }
            };

            string url = String.IsNullOrEmpty(settings.Url) ? AIQEProviderManager.GetAIQEProvidersDefaultURL(AIQEProviders.Taus) : settings.Url;
            // The service's error body (code, message) becomes a TausException with the HTTP status.
            string json = AIQEHttp.PostJson(url, r => r.Headers["X-API-KEY"] = settings.ApiKey, request, (status, body) =>
            {
                ErrorResponse error = null;
                try { error = JsonConvert.DeserializeObject<ErrorResponse>(body); } catch (JsonException) { }
                return new TausException(status, error?.Message ?? body);
            });
            return JsonConvert.DeserializeObject<EstimateResponse>(json)?.EstimateResult?.Score ?? 0;
        }
    }
}
