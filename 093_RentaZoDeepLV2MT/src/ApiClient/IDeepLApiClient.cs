/*
 * Declares the asynchronous DeepL operations: translating, listing source or target languages, and
 * listing, creating or deleting glossaries. Each call yields a nullable ApiResult, except
 * deletion, which yields only a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RentaZo.DeepLV2MT.ApiClient;
using RentaZo.DeepLV2MT.ApiClient.Models;

namespace RentaZo.DeepLV2MT.ApiClient;

internal interface IDeepLApiClient
{
    Task<ApiResult<TranslateResponse>?> Translate(TranslateRequest request);
    Task<ApiResult<IEnumerable<SupportedLanguage>>?> GetLanguages(bool isTargetLanguage);
    Task<ApiResult<GlossaryList>?> GetGlossaryList();
    Task<ApiResult<Glossary>?> CreateGlossary(CreateGlossaryRequest request);
    Task<bool> DeleteGlossary(string glossaryId);
    Task<ApiResult<SupportedLanguageList>?> GetGlossaryLanguages();
}
