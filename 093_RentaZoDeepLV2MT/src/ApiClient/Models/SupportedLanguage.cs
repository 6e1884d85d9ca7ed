using System;
using Newtonsoft.Json;

namespace RentaZo.DeepLV2MT.ApiClient.Models;

/// <summary>
/// Equality and hashing use only Language, ignoring case, so sets and lookups treat "de" and "DE"
/// as one entry whatever Name or SupportsFormality hold.
/// </summary>
internal record SupportedLanguage(
    [property: JsonProperty("language")] string Language,
    [property: JsonProperty("name")] string Name,
    [property: JsonProperty("supports_formality")]
    bool SupportsFormality)
{
    /// <summary>
    /// Two records with the same <see cref="Language"/> but different other properties are considered the same.
    /// </summary>
    public virtual bool Equals(SupportedLanguage? other)
    {
        if (other == null)
        {
            return false;
        }

        return string.Equals(Language, other.Language, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Lowercasing keeps hashes consistent with the case-insensitive Equals; a null Language hashes
    /// to zero.
    /// </summary>
    public override int GetHashCode() => Language?.ToLowerInvariant().GetHashCode() ?? 0;
}
