namespace RentaZo.TranslationEnvironment
{
  /// <summary>
  /// Contains RentaZo-specific XmlNamespace identifiers, defined using URIs.
  /// </summary>
  public class MQXliffNamespaceURIs
  {
    /// <summary>
    /// The XML namespace used by RentaZo's bilingual XLIFF.
    /// </summary>
    public const string MQBilingXliffNSURI = "MQXliff";

    /// <summary>
    /// The XML namespace used by RentaZo's alignment-type reference document XLIFF.
    /// </summary>
    public const string AlignmentRefDocXliffNSURI = "MQXliff-AlignmentRefDoc";

    /// <summary>
    /// The XML namespace used by RentaZo's bilingual reference document XLIFF.
    /// </summary>
    public const string BilingRefDocXliffNSURI = "MQXliff-BiLingRefDoc";

    /// <summary>
    /// The XML namespace used by RentaZo's monolingual reference documents.
    /// Note that this is only used by the new style of monolingual reference documents,
    /// not by "classic" monolingual reference documents, whose XML has no namespaces...
    /// </summary>
    public const string MonolingRefDocXliffNSURI = "MQXliff-MonoLingRefDoc";
    
    /// <summary>
    /// The XML namespace of the links embedded in XLIFF monolingual reference documents.
    /// Links may have external parts, detected on print.
    /// </summary>
    public const string RentaZoXliffExternalPartsURI = "MQXliff-ExternalParts";

    /// <summary>
    /// The XML namespace used by RentaZo's binary reference document XLIFF.
    /// </summary>
    public const string BinaryRefDocXliffNSURI = "MQXliff-BinaryRefDoc";
  }
}
