namespace RentaZo.NGTB.Model;

/// <summary>
/// Drives the browse order; EntryId gives a total order because ids are unique.
/// </summary>
public enum SortKey
{
    SourceTerm,
    TargetTerm,
    Modifier,
    LastModified,
    Domain,
    Subject,
    /// <summary>
    /// Ids are unique, so this key can also serve as a final tie-breaker.
    /// </summary>
    EntryId,
}

public enum SortDirection
{
    Ascending,
    Descending,
}

public enum BrowseField
{
    Domain,
    Subject,
    ClientId,
    ProjectId,
    Modifier,
    Creator,
    Note,
    Definition,
    TermText,
    Example,
    GrammarGender,
    GrammarNumber,
    GrammarPartOfSpeech,
}

/// <summary>
/// How a custom field's slots combine across a langitem's / term's link when the
/// entry filter checks custom metadata (HT-69).
/// </summary>
public enum FilterQuantifier
{
    /// <summary>Matches if <em>any</em> of the link's slots satisfies the condition.</summary>
    Existential,
    /// <summary>Matches only if <em>all</em> of the link's slots satisfy it.</summary>
    Universal,
}

/// <summary>Compares a custom field's slot count on the link to zero when the condition has no value operand (mirrors DA_COND_COMPOP_*, sp_BrowseEntriesByFilter.sql:703-732).</summary>
public enum FilterNoValue
{
    /// <summary>
    /// True matches when the link has slots for the field, False when it has none.
    /// </summary>
    True,
    False,
}

/// <summary>Combines a condition's operands when its operator takes more than one (mirrors DA_COND_LOGOP_*, sp_BrowseEntriesByFilter.sql:35-40).</summary>
public enum FilterBoolOp
{
    And,
    Or,
    Not,
    /// <summary>
    /// Not takes a single operand; the others combine two or more.
    /// </summary>
    Nand,
    Nor,
    Xor,
    /// <summary>
    /// Equivalence: true when both operands agree.
    /// </summary>
    Equ,
}

public enum CaseSensitivity
{
    /// <summary>
    /// Strict needs an exact case match, Asymmetric lets a lowercase term match uppercase text, and
    /// Insensitive ignores case.
    /// </summary>
    Strict,
    Asymmetric,
    Insensitive,
}

public enum PartialMatch
{
    None,
    Half,
    Any,
    Custom,
}

public enum PendingState
{
    None,
    /// <summary>
    /// Pending additions have no canonical counterpart, so their supersedes_id stays NULL.
    /// </summary>
    NewBorn,
    Modified,
    Deleted,
}

public enum TermBaseHealth
{
    Intact,
    Corrupt,
    /// <summary>
    /// Set apart from Corrupt so that a failed offline download is not read as damage to the file.
    /// </summary>
    OfflineDownloadFailed,
}
