using Newtonsoft.Json;

#nullable disable
namespace RentaZo.DeepLV2MT.ApiClient.Models;

/// <summary>
/// Body of a translate call; each string in Text is translated separately and the service answers
/// in the same order.
/// </summary>
internal record TranslateRequest
{
    /// <summary>
    /// The session's request: tags (when the session sends them) as HTML for the HTML option, else as XML (what the
    /// session sends for None); sentences are also split at new lines unless that is turned off (Korean).
    /// </summary>
    public TranslateRequest(string[] text, string sourceLang, string targetLang, bool preserveFormatting, string formalityType, string modelType,
        string glossaryId, RentaZo.DeepLV2MT.Settings.DeepLMTOptions.RequestFormattingOptions? tagHandling, bool addSentencesWithoutPunctuation)
    {
        Text = text;
        SourceLang = sourceLang;
        TargetLang = targetLang;
        PreserveFormatting = preserveFormatting;
        Formality = formalityType;
        ModelType = modelType;
        GlossaryId = glossaryId;
        TagHandling = tagHandling == null ? null : tagHandling == RentaZo.DeepLV2MT.Settings.DeepLMTOptions.RequestFormattingOptions.HTML ? "html" : "xml";
        SplitSentences = addSentencesWithoutPunctuation ? "1" : "nonewlines";
    }

    /// <summary>
    /// JSON keys follow the service's snake_case field names, so renaming a property leaves the
    /// wire format unchanged.
    /// </summary>
    [JsonProperty("text")]
    public string[] Text { get; init; }

    [JsonProperty("source_lang")]
    public string SourceLang { get; init; }

    [JsonProperty("target_lang")]
    public string TargetLang { get; init; }

    [JsonProperty("preserve_formatting")]
    public bool PreserveFormatting { get; init; }

    [JsonProperty("formality")]
    public string Formality { get; init; }

    [JsonProperty("model_type")]
    public string ModelType { get; init; }

    [JsonProperty("glossary_id")]
    public string GlossaryId { get; init; }

    [JsonProperty("tag_handling")]
    public string TagHandling { get; init; }

    [JsonProperty("split_sentences")]
    public string SplitSentences { get; init; }
}
