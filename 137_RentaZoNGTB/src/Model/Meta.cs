namespace RentaZo.NGTB.Model;

/// <summary>
/// Stored as an integer in MetaDefinition.scope and MetaValue.scope, so the order must not change.
/// </summary>
public enum MetaScope
{
    Global,
    Entry,
    Language,
    Term,
}

public enum MetaKind
{
    /// <summary>
    /// Members are persisted by ordinal in the kind columns, so new kinds may only be appended at
    /// the end.
    /// </summary>
    String,
    ValueSet,
    Integer,
    Float,
    Bool,
    DateTime,
    Image,
    CaseSense,
    PartialMatch,
    IntegerVector,
}

/// <summary>
/// Cross-reference type codes stored per <see cref="Relationship"/>. Codes 0-9 match
/// the cross-reference-type attribute, byte-compatible with the wire format.
/// </summary>
public enum RelationshipType
{
    /// <summary>
    /// None is a filler row; GetRelationships skips it and AddRelationship treats it as a no-op.
    /// </summary>
    None = 0,
    Abbreviation = 1,
    Homonym = 2,
    Synonym = 3,
    Antonym = 4,
    Hyponym = 5,
    Cohyponym = 6,
    Hypernym = 7,
    Meronym = 8,
    Metonym = 9,
}

public enum ChangeAction
{
    Add,
    Update,
    Delete,
}
