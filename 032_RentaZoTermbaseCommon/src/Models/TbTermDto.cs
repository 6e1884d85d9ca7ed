using ProtoBuf;

namespace RentaZo.Termbase.Common.Models;

/// <summary>
/// DTO for Term.
/// </summary>
[ProtoContract]
public class TbTermDto
{
    /// <summary>
    /// Gets or sets the term text.
    /// </summary>
    [ProtoMember(1)]
    public string Text { get; set; }

    /// <summary>
    /// Gets or sets case sensitivity.
    /// </summary>
    [ProtoMember(2)]
    public TBCaseSense CaseSense { get; set; }

    /// <summary>
    /// Gets or sets unique identification number used in TB server.
    /// </summary>
    [ProtoMember(3)]
    public int Id { get; set; }

    /// <summary>
    /// Gets or sets possibilities of a term to be treated as prefix, suffix or infix.
    /// </summary>
    [ProtoMember(4)]
    public TBPartialMatch PartialMatch { get; set; }

    /// <summary>
    /// Gets or sets prefix boundaries.
    /// </summary>
    [ProtoMember(5)]
    public int[] PrefixBoundaries { get; set; }

    /// <summary>
    /// Gets or sets value indicating whether the term translation should be avoided or represents the source of a forbidden translation.
    /// </summary>
    [ProtoMember(6)]
    public bool IsForbidden { get; set; }

    /// <summary>
    /// Gets or sets term text example or the text of the forbidden translation.
    /// </summary>
    [ProtoMember(7)]
    public string Example { get; set; }

    /// <summary>
    /// Gets or sets grammatical part of speech.
    /// </summary>
    [ProtoMember(8)]
    public string GrammarPartOfSpeech { get; set; }

    /// <summary>
    /// Gets or sets grammatical number.
    /// </summary>
    [ProtoMember(9)]
    public string GrammarNumber { get; set; }

    /// <summary>
    /// Gets or sets grammatical Gender.
    /// </summary>
    [ProtoMember(10)]
    public string GrammarGender { get; set; }

    /// <summary>
    /// Gets or sets custom meta-data.
    /// </summary>
    [ProtoMember(11)]
    public TbMetaDataDto CustomMetaData { get; set; }
}
