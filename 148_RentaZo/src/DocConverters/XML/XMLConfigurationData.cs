using System;
using System.Xml.Schema;


namespace RentaZo.DocConverters.XML
{
    /// <summary>
    /// Specifies how an element can be written when doing export.
    /// </summary>
    public enum WSHandlingType
    {
        /// <summary>
        /// Either preserve or normalize whitespace.
        /// </summary>
        Inherit,
        /// <summary>
        /// Preserve whitespace characters.
        /// </summary>
        Preserve,
        /// <summary>
        /// Normalize whitespace characters.
        /// </summary>
        Normalize
    }

    /// <summary>
    /// Says which siblings are taken into account: only the following ones, or both the preceding
    /// and following ones.
    /// </summary>
    public enum SiblingsAsType
    {
        OnlyFollowing,
        PrecedingAndFollowing,
    }

    public enum TrackChangeDataType
    {
        None,
        Author,
        Timestamp,
    }

    /// <summary>
    /// None is first and therefore the default, meaning no track change applies.
    /// </summary>
    public enum TrackChangeSource
    {
        None,
        Insert,
        Delete,
    }

    /// <summary>
    /// Each member widens the context given in the comment: content only, then one sibling, then
    /// siblings on both sides.
    /// </summary>
    public enum AttributeContextCommentType
    {
        None,
        Content,
        ContentAndSibling,
        ContentAndPrecedingAndFollowingSiblings,
        AttributeOnly,
    }

    public enum TagRequiredType
    {
        None,
        Normal,
        Optional,
        Required,
    }

    public enum TranslationTypeSeverityType
    {
        /// <summary>
        /// Member names are part of the contract, so renaming them can break stored settings that
        /// refer to them by name.
        /// </summary>
        Week,
        Strong,
    }

    /// <summary>
    /// Enum used to describe the required type of attribute state
    /// </summary>
    public enum AttributeTranslatabilityType
    {
        /// <summary>
        /// The attribute state is always translatable
        /// </summary>
        yes,

        /// <summary>
        /// Attribute state is always non translatable
        /// </summary>
        no,

        /// <summary>
        /// Attribute state is translatable if the att:value pair is present
        /// </summary>
        TranslatableIfAttNameValuePresent,
        /// <summary>
        /// Attribute state is translatable if the att:value pair is NOT present.
        /// </summary>        
        TranslatableIfAttNameValueNotPresent

    }

    /// <summary>
    /// Determines how to handle a missing attribute (or rather a missing value)
    /// during dermining translatability by attribute values
    /// </summary>
    public enum AttributeMissingTranslatabilityHandling
    {
        /// <summary>
        /// Effectively disables attribute-based decisions if the value is missing.
        /// </summary>
        DisableAttributeBasedDecisionIfMissing,
        /// <summary>
        /// The three members below are the alternatives to disabling the decision when the
        /// attribute value is missing.
        /// </summary>
        TreatAsSpecialValue,
        TreatMissingValueAsPartOfList,
        TreatMissingValueAsNotPartOfList,
    }

    /// <summary>
    /// Enumeration used to describe which kind of tag is translatable
    /// </summary>
    public enum AttributeNontranslatebleTypeForTag { None, NonTransIfSpecified, NonTransIfNotSpecified }

    /// <summary>
    /// Determine what kind of matches the ToolTipRegex should be applied, Errors only, Errors and Warnings, Errors and InfoMatches or all matches
    /// </summary>
    public enum HighlightType
    {
        /// <summary>
        /// Indicates no highlights
        /// </summary>
        NoHighlight = 0,

        /// <summary>
        /// Indicates only info highlight
        /// </summary>
        Information = 1,

        /// <summary>
        /// Indicates only error highlights
        ///  </summary>
        Error = 2,

        /// <summary>
        /// Indicates only warning highlight.
        /// </summary>
        Warning = 3,

        /// <summary>
        /// Indicates all highlights
        /// </summary>
        Other = 4,
    };
}
