/*
 * String constants naming well-known metadata fields in two TBX forms: native v3 datcatIds and v2
 * names. Most fields have one constant per dialect, pairing the V3 or unprefixed names with the V2
 * names below.
 */
namespace RentaZo.NGTB.Tbx.Internal;

/// <summary>
/// Well-known metadata names with a canonical TBX binding, per dialect. v2 uses the RentaZo names; v3 uses the
/// native datcatIds.
/// </summary>
internal static class BuiltInMetas
{
    // v3 native datcatIds (the element's datcatId, not its @name)
    public const string V3Creator = "creator";
    public const string V3CreatedDate = "creationDate";
    public const string V3Modifier = "modifier";
    public const string V3ModifiedDate = "modificationDate";
    public const string V3Domain = "subjectField";
    /// <summary>
    /// Subject, Client, Project, Note and ImageCaption have no V2 counterpart here and no dialect
    /// prefix.
    /// </summary>
    public const string Subject = "Subject";
    public const string Client = "Client";
    public const string Project = "Project";
    public const string Note = "Note";
    public const string ImageCaption = "ImageCaption";
    public const string V3Definition = "definition";
    public const string V3PartOfSpeech = "partOfSpeech";
    public const string V3Gender = "grammaticalGender";
    public const string V3Number = "grammaticalNumber";

    /// <summary>
    /// CaseSense, PartialMatch, Forbidden, Example and PrefixBoundaries pair with the V2 constants
    /// of matching meaning below.
    /// </summary>
    public const string CaseSense = "caseSense";

    public const string PartialMatch = "partialMatch";

    public const string Forbidden = "forbidden";
    public const string Example = "example";
    public const string PrefixBoundaries = "prefixBoundaries";

    // v2 RentaZo-canonical names
    public const string V2Creator = "Creator";
    /// <summary>
    /// Several v2 names carry the same type prefixes that XcsWriter.PrefixFor adds per MetaKind:
    /// xDate_ for dates, xBool_ for booleans and xIntegerVector_ for integer vectors.
    /// </summary>
    public const string V2CreatedDate = "xDate_CreateTime";
    public const string V2Modifier = "Modifier";
    public const string V2ModifiedDate = "xDate_LastModified";
    public const string V2Domain = "Domain";
    /// <summary>
    /// Differs from CaseSense only in the case of its first letter, so a case-sensitive comparison
    /// treats them as distinct names.
    /// </summary>
    public const string V2CaseSense = "CaseSense";
    public const string V2PartialMatch = "PartialTreshold";
    public const string V2Forbidden = "xBool_Forbidden";
    public const string V2Example = "Example";
    public const string V2GrammarPartOfSpeech = "GrammarPartOfSpeech";
    public const string V2GrammarGender = "GrammarGender";
    public const string V2GrammarNumber = "GrammarNumber";
    public const string V2PrefixBoundaries = "xIntegerVector_PrefixBoundaries";
}
