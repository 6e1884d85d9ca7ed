using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RentaZo.MiraiCotohaTranslatorPlugin
{
    /// <summary>The service's answer: the translations in the order of the texts, or the service's error text.</summary>
    public class MiraiCotohaTranslationResult
    {
        public List<string> Translations = new List<string>();
        public string Error;
    }

    /// <summary>
    /// The translate call: the texts, languages, profile and API key POSTed as JSON to the service address of the
    /// settings. A refusal gives a result without translations and with the service's error; a failed connection throws.
    /// </summary>
    public static class MiraiCotohaTranslatorService
    {
        private static readonly HttpClient client = new HttpClient();

        public static async Task<MiraiCotohaTranslationResult> TranslateAsync(MiraiCotohaTranslatorOptions options, List<string> texts)
        {
            string request = JsonConvert.SerializeObject(new
            {
                key = options.SecureSettings.ApiKey,
                from = options.GeneralSettings.LangFrom,
                to = options.GeneralSettings.LangTo,
                profile = options.GeneralSettings.Profile,
                texts,
            });
            using (var response = await client.PostAsync(options.SecureSettings.Url, new StringContent(request, Encoding.UTF8, "application/json")).ConfigureAwait(false))
            {
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var result = new MiraiCotohaTranslationResult();
                JObject answer;
                try { answer = JObject.Parse(body); }
                catch (JsonException) { answer = new JObject(); }
                if (!response.IsSuccessStatusCode)
                    result.Error = (string)answer["error"] ?? (int)response.StatusCode + " " + response.ReasonPhrase;
                else
                    result.Translations = answer["translations"]?.ToObject<List<string>>() ?? new List<string>();
                return result;
            }
        }
    }
}
