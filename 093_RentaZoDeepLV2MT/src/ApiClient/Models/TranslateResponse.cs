/*
 * Maps a translate reply for Newtonsoft.Json: a translations array whose entries each carry the
 * translated text and the detected source language.
 */
using Newtonsoft.Json;

#nullable disable
namespace RentaZo.DeepLV2MT.ApiClient.Models;

public class TranslateResponse
{
    [JsonProperty("translations")]
    public Translation[] Translations { get; init; }
}

public class Translation
{
    [JsonProperty("detected_source_language")]
    public string DetectedSourceLanguage { get; init; }

    [JsonProperty("text")]
    public string Text { get; init; }
}
