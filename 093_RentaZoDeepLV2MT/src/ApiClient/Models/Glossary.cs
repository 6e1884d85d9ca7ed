using System.Collections.Generic;
using Newtonsoft.Json;

#nullable disable
namespace RentaZo.DeepLV2MT.ApiClient.Models;

/// <summary>
/// A glossary of the service (as its glossary calls answer it) and as the settings keep a chosen one (id and languages).
/// </summary>
public class Glossary
{
    [JsonProperty("glossary_id")]
    public string GlossaryId { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("source_lang")]
    public string SourceLang { get; set; }

    [JsonProperty("target_lang")]
    public string TargetLang { get; set; }
}

/// <summary>The glossary list call's answer.</summary>
public class GlossaryList
{
    [JsonProperty("glossaries")]
    public List<Glossary> Glossaries { get; set; } = new List<Glossary>();
}

/// <summary>The glossary creation call's request: the language pair, a name and the entries (tab-separated lines).</summary>
public class CreateGlossaryRequest
{
    public CreateGlossaryRequest(string sourceLang, string targetLang, string name, string entries)
    {
        SourceLang = sourceLang;
        TargetLang = targetLang;
        Name = name;
        Entries = entries;
    }

    [JsonProperty("source_lang")]
    public string SourceLang { get; }

    [JsonProperty("target_lang")]
    public string TargetLang { get; }

    [JsonProperty("name")]
    public string Name { get; }

    [JsonProperty("entries")]
    public string Entries { get; }

    [JsonProperty("entries_format")]
    public string EntriesFormat => "tsv";
}

/// <summary>The glossary language pairs call's answer.</summary>
public class SupportedLanguageList
{
    [JsonProperty("supported_languages")]
    public List<GlossaryLanguagePair> SupportedLanguages { get; set; } = new List<GlossaryLanguagePair>();
}

public class GlossaryLanguagePair
{
    [JsonProperty("source_lang")]
    public string SourceLang { get; set; }

    [JsonProperty("target_lang")]
    public string TargetLang { get; set; }
}
