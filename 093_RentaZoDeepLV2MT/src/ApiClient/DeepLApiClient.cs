using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RentaZo.DeepLV2MT.ApiClient.Models;

#nullable disable
namespace RentaZo.DeepLV2MT.ApiClient;

/// <summary>
/// The DeepL API v2 calls the plug-in makes, relative to the HTTP client's base address, authorized by the key
/// ("DeepL-Auth-Key" header). A refusal is the result's status; a failed connection is its exception.
/// </summary>
internal class DeepLApiClient : IDeepLApiClient
{
    private readonly HttpClient client;
    private readonly string authKey;

    public DeepLApiClient(HttpClient client, string authKey)
    {
        this.client = client;
        this.authKey = authKey;
    }

    public Task<ApiResult<TranslateResponse>> Translate(TranslateRequest request) => Send<TranslateResponse>(HttpMethod.Post, "translate", request);

    public async Task<ApiResult<IEnumerable<SupportedLanguage>>> GetLanguages(bool isTargetLanguage)
    {
        var result = await Send<List<SupportedLanguage>>(HttpMethod.Get, "languages?type=" + (isTargetLanguage ? "target" : "source"), null).ConfigureAwait(false);
        return result.IsSuccess ? ApiResult<IEnumerable<SupportedLanguage>>.CreateSuccess(result.Value)
            : result.ErrorCode.HasValue ? ApiResult<IEnumerable<SupportedLanguage>>.CreateError(result.ErrorCode.Value) : ApiResult<IEnumerable<SupportedLanguage>>.CreateError(result.Exception);
    }

    public Task<ApiResult<GlossaryList>> GetGlossaryList() => Send<GlossaryList>(HttpMethod.Get, "glossaries", null);

    public Task<ApiResult<Glossary>> CreateGlossary(CreateGlossaryRequest request) => Send<Glossary>(HttpMethod.Post, "glossaries", request);

    public async Task<bool> DeleteGlossary(string glossaryId) =>
        (await Send<object>(HttpMethod.Delete, "glossaries/" + Uri.EscapeDataString(glossaryId), null).ConfigureAwait(false)).IsSuccess;

    public Task<ApiResult<SupportedLanguageList>> GetGlossaryLanguages() => Send<SupportedLanguageList>(HttpMethod.Get, "glossary-language-pairs", null);

    private async Task<ApiResult<T>> Send<T>(HttpMethod method, string path, object body)
    {
        try
        {
            using (var request = new HttpRequestMessage(method, path))
            {
                request.Headers.TryAddWithoutValidation("Authorization", "DeepL-Auth-Key " + authKey);
                if (body != null)
                    request.Content = new StringContent(JsonConvert.SerializeObject(body, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json");
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                        return ApiResult<T>.CreateError(response.StatusCode);
                    string content = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return ApiResult<T>.CreateSuccess(string.IsNullOrEmpty(content) ? default : JsonConvert.DeserializeObject<T>(content));
                }
            }
        }
        catch (Exception e)
        {
            return ApiResult<T>.CreateError(e);
        }
    }
}
