using RentaZo.DeepLV2MT.Settings;

namespace RentaZo.DeepLV2MT;

/// <summary>
/// Maps the tool's language codes to the service's codes and answers support questions per account
/// key.
/// </summary>
internal interface ILanguageProvider
{
    /// <summary>
    /// Set before lookups, since the chosen model type can change what is supported.
    /// </summary>
    void SetModelType(DeepLMTOptions.ModelType modelType);

    /// <summary>
    /// https://www.deepl.com/en/docs-api/translate-text/translate-text/
    /// </summary>
    bool IsSupportedSourceLanguage(string authKey, string rentazoLangCode);

    /// <summary>
    /// https://www.deepl.com/en/docs-api/translate-text/translate-text/
    /// </summary>
    bool IsSupportedTargetLanguage(string authKey, string rentazoLangCode);

    /// <summary>
    /// Get the DeepL language code for the given rentaZo language code (either source or target, set with <see cref="isTargetLanguage"/>),
    /// issueing an API request to refresh the list of supported languages if needed.
    /// May return <see cref="DeepLMTOptions.AutoLanguage"/> for source autodetection.
    /// </summary>
    string? TryGetDeepLLangCodeForRentaZoCode(string authKey, string rentaZoLangCode, bool isTargetLanguage);

    /// <summary>
    /// Only the following target languages support formality as of Mar 2023.
    /// https://www.deepl.com/en/docs-api/translate-text/translate-text/ "formality"
    /// </summary>
    bool IsFormalitySupported(string deeplTargetLangCode);
}
