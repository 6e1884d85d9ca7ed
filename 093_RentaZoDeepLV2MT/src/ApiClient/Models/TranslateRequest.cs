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
